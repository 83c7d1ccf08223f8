/*
 * A MonoBehaviour that on Awake overwrites the level tables in mUpgradeInfo with arrays generated
 * from mCostCurve. Each vocation's table comes from StatInfoAttrCreate, with costs shaped by the
 * curve and multipliers growing linearly per level. Awake relies on mVocToStatMap and mStatLvls
 * already holding entries, because StatsGet indexes both.
 */
using UnityEngine;

public class CfgUpgradeInfoSetup : MonoBehaviour
{
	public AnimationCurve mCostCurve;
	public CfgUpgradeInfo mUpgradeInfo = new CfgUpgradeInfo();

	void Awake()
	{
		// AWO_GBAD reuses this cap as well.
		const int pilotMax = 50000;
		CfgUpgradeInfo.StatLvlInfo cur = mUpgradeInfo.StatsGet(CfgUpgradeInfo.VOC.PILOT);
		cur.InfosInit(StatInfoAttrCreate(10, 2000, pilotMax, 1.0f));

		// Tables are written per mapped stat, so if two vocations share a stat, the later
		// InfosInit call replaces the earlier one.
		cur = mUpgradeInfo.StatsGet(CfgUpgradeInfo.VOC.AWO_GBAD);
		cur.InfosInit(StatInfoAttrCreate(10, 2000, pilotMax, 1.0f));

		cur = mUpgradeInfo.StatsGet(CfgUpgradeInfo.VOC.WSO);
		cur.InfosInit(StatInfoAttrCreate(15, 8000, 150000, 0.05f));

		cur = mUpgradeInfo.StatsGet(CfgUpgradeInfo.VOC.ACS);
		cur.InfosInit(StatInfoAttrCreate(10, 7500, 150000, 0.02f));

		cur = mUpgradeInfo.StatsGet(CfgUpgradeInfo.VOC.AFE);
		cur.InfosInit(StatInfoAttrCreate(5, 10000, 175000, 1.0f));

		cur = mUpgradeInfo.StatsGet(CfgUpgradeInfo.VOC.AFE_FE);
		cur.InfosInit(StatInfoAttrCreate(15, 6000, 200000, 0.06f));

		cur = mUpgradeInfo.StatsGet(CfgUpgradeInfo.VOC.AFE_M);
		// A negative step shrinks the multiplier each level: 11 levels of -0.05 run from 1.0 down
		// to 0.5 at level 11. AFE_M feeds the cost multiplier in UnitInfoAttrGet.
		cur.InfosInit(StatInfoAttrCreate(11, 9000, 100000, -0.05f));

		cur = mUpgradeInfo.StatsGet(CfgUpgradeInfo.VOC.AIRIX);
		cur.InfosInit(StatInfoAttrCreate(11, 5000, 100000, -0.05f));

		cur = mUpgradeInfo.StatsGet(CfgUpgradeInfo.VOC.UAV_PILOT);
		cur.InfosInit(StatInfoAttrCreate(15, 8000, 200000, 0.08f));

		cur = mUpgradeInfo.StatsGet(CfgUpgradeInfo.VOC.AWO_C3);
		cur.InfosInit(StatInfoAttrCreate(15, 8000, 100000, 0.1f));

		cur = mUpgradeInfo.StatsGet(CfgUpgradeInfo.VOC.AOSX);
		cur.InfosInit(StatInfoAttrCreate(15, 7500, 200000, 0.1f));

		cur = mUpgradeInfo.StatsGet(CfgUpgradeInfo.VOC.ADSS);
		cur.InfosInit(StatInfoAttrCreate(15, 8000, 200000, 0.06f));
	}

	/// <summary>
	/// Builds num entries where entry i has multiplier 1 + i × incMult and cost startCost +
	/// curve(x) × (maxCost − startCost). Here x = (i − 1)/(num − 2), so entry 0 samples below 0,
	/// entry 1 samples 0 and the last entry samples 1. For example, num 10, 2000 to 50000: the step
	/// is 0.125 and the range is 48000, so if curve(1) = 1 the last cost is 50000. num must exceed
	/// 2 for the step to be finite.
	/// </summary>
	CfgUpgradeInfo.StatLvlInfo.Attr[] StatInfoAttrCreate(int num, int startCost, int maxCost, float incMult)
	{
		CfgUpgradeInfo.StatLvlInfo.Attr[] attrArr = new CfgUpgradeInfo.StatLvlInfo.Attr[num];
		float increment = 1.0f / (num - 2);
		float rngExtrapolate = (float)maxCost - startCost;

		for(int i = 0; i < num; i++)
		{
			float xOffset = increment * (i - 1);
			float curCost = mCostCurve.Evaluate( xOffset ) * rngExtrapolate;
			// Rounds to the nearest hundred: 12345 becomes 123.45, then 123, then 12300.
			int curCostRound = (int)((Mathf.Round(curCost/100) * 100));

			attrArr[i] = new CfgUpgradeInfo.StatLvlInfo.Attr(1.0f + (i * incMult), startCost + curCostRound);
		}

		return attrArr;
	}
}
