/*
 * Holds upgrade tuning read from JSON: each vocation maps to a stat, each stat owns a table of
 * per-level cost and multiplier, and each vocation has heading text. Every vocation lookup first
 * reads the vocation's stat from mVocToStatMap and then indexes mStatLvls with that stat, so
 * vocations mapped to the same stat share one table. UnitInfoAttrGet and StructureInfoAttrGet read
 * current levels from a CfgUpgradeProgress, turn them into multipliers, and pass those with the
 * base attributes to CfgMgrFacade.MultiplierCalc. Static helpers gate unlocks on the AFE level and
 * map enums to sprite names and display text.
 */
using UnityEngine;
using Newtonsoft.Json;

[System.Serializable]
public class CfgUpgradeInfo : JsonCfg<CfgUpgradeInfo>
{
	#region INTERNAL

	[SerializeField]
	[EnumArrayMap(typeof(VOC))]
	[JsonProperty(Required = Required.Always)]
	STAT[] mVocToStatMap;

	[EnumArrayMap(typeof(VOC))]
	[SerializeField]
	[JsonProperty(Required = Required.Always)]
	HeadingDescription[] mHeadingDescriptions;

	[JsonProperty(Required = Required.Always)]
	[EnumArrayMap(typeof(STAT))]
	[SerializeField]
	StatLvlInfo[] mStatLvls;

	[System.Serializable]
	public class StatLvlInfo
	{
		[System.Serializable]
		public class Attr
		{
			[SerializeField]
			[JsonProperty(Required = Required.Always)]
			int mCost;
			[SerializeField]
			[JsonProperty(Required = Required.Always)]
			float mMultiplier = 1.0f;

			public Attr(float mult, int curCost)
			{
				mMultiplier = mult;
				mCost = curCost;
			}

			[JsonIgnore]
			public float multiplier { get { return mMultiplier; } }
			[JsonIgnore]
			public int cost { get { return mCost; } }
		}

		[JsonProperty(Required = Required.Always)]
		[SerializeField]
		private Attr[] mInfos;

		[JsonIgnore]
		public int maxLvl { get { return mInfos.Length; } }

		/// <summary>
		/// Levels are 1-based and only clamp from above: with 10 entries, lvl 12 reads mInfos[9].
		/// There is no lower clamp, so lvl must be at least 1.
		/// </summary>
		public Attr InfoGet(int lvl)
		{
			if (lvl > mInfos.Length)
			{
				lvl = mInfos.Length;
			}
			// 0 = lvl1's data
			return mInfos[lvl - 1];
		}

		/// <summary>
		/// Replaces the whole table with the passed array reference, so later writes to that array
		/// show up here.
		/// </summary>
		public void InfosInit(Attr[] infos)
		{
			mInfos = infos;
		}
	}

	[System.Serializable]
	public class HeadingDescription
	{
		[JsonProperty(Required = Required.Always)]
		[SerializeField]
		string mHeading = "AAA";

		[JsonProperty(Required = Required.Always)]
		[Multiline]
		[SerializeField]
		string mDescription = "DESC DESC DESC";

		[SerializeField]
		[JsonProperty(Required = Required.Always)]
		string mAcronym = "DDT";

		[JsonIgnore]
		public string heading { get { return mHeading; } }
		[JsonIgnore]
		public string description { get { return mDescription; } }
		[JsonIgnore]
		public string acronym { get { return mAcronym; } }
	}

	/// <summary>
	/// Enum order fixes each stat's slot in mStatLvls, so reordering changes which table every stat
	/// reads.
	/// </summary>
	public enum STAT
	{
		AIR_SLOT,
		AIR_ATK_POW,
		AIR_SPD,
		AIR_HP,
		GBAD_SLOT,
		GBAD_HP,
		GBAD_ATK_POW,
		UNLOCK,
		PROCUREMENT_COST,
		SCOUT_ATK_COST,
		VP_GEN_CAP,
		BUILDING_HP,
	}

	public enum VOC
	{
		/// <summary>
		/// Starting at -1 puts PILOT at slot 0, and MAX then equals the 12 real vocations, which
		/// sizes per-vocation arrays such as CfgUpgradeProgress.mInfoLvls.
		/// </summary>
		NONE = -1,
		PILOT,
		WSO,
		ACS,
		AFE,
		AFE_FE,
		AFE_M,
		AIRIX,
		UAV_PILOT,
		AWO_C3,
		AOSX,
		AWO_GBAD,
		ADSS,
		MAX,
	}
	#endregion

	#region PUBLIC

	public STAT VocToStatGet(VOC voc)
	{
		return mVocToStatMap[(int)voc];
	}

	/// <summary>
	/// Returns the stored table object itself, so InfosInit on the result changes this config.
	/// </summary>
	public StatLvlInfo StatsGet(VOC vocation)
	{
		STAT stat = mVocToStatMap[(int)vocation];
		return mStatLvls[(int)stat];
	}

	public int StatsMaxLvlGet(VOC vocation)
	{
		STAT stat = mVocToStatMap[(int)vocation];
		return mStatLvls[(int)stat].maxLvl;
	}

	public StatLvlInfo.Attr StatInfoGet(VOC vocation, int lvl)
	{
		STAT stat = mVocToStatMap[(int)vocation];
		return mStatLvls[(int)stat].InfoGet(lvl);
	}

	public HeadingDescription HeadingDescriptionGet(VOC vocation)
	{
		return mHeadingDescriptions[(int)vocation];
	}

	/// <summary>
	/// Unit HP follows AFE_FE, speed follows ACS, damage follows WSO and cost follows AFE_M, while
	/// rate of fire and range pass through unchanged. For example, with the tables
	/// CfgUpgradeInfoSetup builds, WSO level 3 reads entry 2, giving a multiplier of 1.0 + 2 × 0.05
	/// = 1.10.
	/// </summary>
	public CfgUnitInfo.Attr UnitInfoAttrGet(CfgUnitInfo.Attr baseAttr, CfgUpgradeProgress prog)
	{
		float hpMult = StatInfoMultiplierGet(VOC.AFE_FE, prog);
		float spdMult = StatInfoMultiplierGet(VOC.ACS, prog);
		float dmgMult = StatInfoMultiplierGet(VOC.WSO, prog);
		float discMult = StatInfoMultiplierGet(VOC.AFE_M, prog);

		return new CfgUnitInfo.Attr(
				CfgMgrFacade.MultiplierCalc(baseAttr.mHP, hpMult),
				CfgMgrFacade.MultiplierCalc(baseAttr.mDmgPerShot, dmgMult),
				CfgMgrFacade.MultiplierCalc(baseAttr.mSpd, spdMult),
				baseAttr.mRateOfFire,
				baseAttr.mRange,
				CfgMgrFacade.MultiplierCalc(baseAttr.mUnitCost, discMult)
			);
	}

	/// <summary>
	/// Structures take HP from ADSS when isGBAD is true and from AOSX otherwise, damage from
	/// UAV_PILOT, and cost from AFE_M, which units also use. Speed, rate of fire and range are
	/// copied unchanged.
	/// </summary>
	public CfgUnitInfo.Attr StructureInfoAttrGet(CfgUnitInfo.Attr baseAttr, CfgUpgradeProgress prog, bool isGBAD)
	{
		float hpMult = isGBAD ? StatInfoMultiplierGet(VOC.ADSS, prog) : StatInfoMultiplierGet(VOC.AOSX, prog);
		float dmgMult = StatInfoMultiplierGet(VOC.UAV_PILOT, prog);
		float costMult = StatInfoMultiplierGet(VOC.AFE_M, prog);

		return new CfgUnitInfo.Attr(	CfgMgrFacade.MultiplierCalc(baseAttr.mHP, hpMult),
									CfgMgrFacade.MultiplierCalc(baseAttr.mDmgPerShot, dmgMult),
									baseAttr.mSpd,
									baseAttr.mRateOfFire,
									baseAttr.mRange,
									CfgMgrFacade.MultiplierCalc(baseAttr.mUnitCost, costMult));
	}

	/// <summary>
	/// Uses the stored level as the 1-based table level, so a level above the table length gets the
	/// last entry's multiplier.
	/// </summary>
	private float StatInfoMultiplierGet(VOC voc, CfgUpgradeProgress progress)
	{
		return StatInfoGet(voc, progress.UpgradeLvlCurGet(voc)).multiplier;
	}

	/// <summary>
	/// Fills maxLvl in every case so the caller can show it. The result is true once curLvl reaches
	/// the table's entry count.
	/// </summary>
	public bool IsUpgradeMaxed(VOC voc, int curLvl, out int maxLvl)
	{
		maxLvl = StatsGet(voc).maxLvl;
		Debug.Log("CHK MAX:" + curLvl + " /" + maxLvl);
		return curLvl >= maxLvl;
	}

	/// <summary>
	/// Unlocks depend only on the AFE level: Apache at 1, F16 at 2 and F15 at 4. For example, AFE
	/// level 3 unlocks the F16 but not the F15, which reports lvlUnlock 4. Any other unit returns
	/// false with lvlUnlock left at 1.
	/// </summary>
	public static bool IsUnLocked(UNITS unit, CfgUpgradeProgress prog, out int lvlUnlock)
	{
		int curLvl = prog.UpgradeLvlCurGet(VOC.AFE);
		lvlUnlock = 1;

		switch(unit)
		{
			case UNITS.AIR_APACHE:
				lvlUnlock = 1;
				return curLvl >= lvlUnlock;
			case UNITS.AIR_F16:
				lvlUnlock = 2;
				return curLvl >= lvlUnlock;
			case UNITS.AIR_F15:
				lvlUnlock = 4;
				return curLvl >= lvlUnlock;
			default:
				break;
		}

		return false;
	}

	/// <summary>
	/// Structures unlock at AFE level 1 for IHAWK, 3 for IGLA and 5 for SPYDER; other structures
	/// return false.
	/// </summary>
	public static bool IsUnLocked(STRUCTURES structure, CfgUpgradeProgress prog, out int lvlUnlock)
	{
		int curLvl = prog.UpgradeLvlCurGet(VOC.AFE);
		lvlUnlock = 1;

		switch(structure)
		{
			case STRUCTURES.GBAD_IHAWK:
				lvlUnlock = 1;
				return curLvl >= lvlUnlock;
			case STRUCTURES.GBAD_IGLA:
				lvlUnlock = 3;
				return curLvl >= lvlUnlock;
			case STRUCTURES.GBAD_SPYDER:
				lvlUnlock = 5;
				return curLvl >= lvlUnlock;
			default:
				break;
		}

		return false;
	}

	/// <summary>
	/// Repeats the thresholds of both IsUnLocked methods, so changing a threshold there means
	/// updating this table too. Level 1, or any level above 5, returns string.Empty.
	/// </summary>
	public static string UnitUnlockNxtNameGet(int nxtLvl)
	{
		CfgMgrFacade cfgMgr = CfgMgrFacade.Instance;

		switch(nxtLvl)
		{
			case 2:
				return cfgMgr.UnitInfoGet(UNITS.AIR_F16).name;
			case 3:
				return cfgMgr.StructureInfoGet(STRUCTURES.GBAD_IGLA).name;
			case 4:
				return cfgMgr.UnitInfoGet(UNITS.AIR_F15).name;
			case 5:
				return cfgMgr.StructureInfoGet(STRUCTURES.GBAD_SPYDER).name;
		}

		return string.Empty;
	}

	/// <summary>
	/// NONE and MAX reach the "John Doe" fallback.
	/// </summary>
	public static string SpriteNameGet(VOC npc)
	{
		switch (npc)
		{
			case VOC.PILOT:
					return "portrait_pilot";
			case VOC.WSO:
					return "portrait_wso";
			case VOC.ACS:
					return "portrait_acs";
			case VOC.AFE:
					return "portrait_afe";
			case VOC.AFE_FE:
					return "portrait_afe_fe";
			case VOC.AFE_M:
					return "portrait_afe_m";
			case VOC.AIRIX:
					return "portrait_airix";
			case VOC.UAV_PILOT:
					return "portrait_uav_pilot";
			case VOC.AWO_C3:
					return "portrait_awo_c3";
			case VOC.AOSX:
					return "portrait_aosx";
			case VOC.AWO_GBAD:
					return "portrait_awo_gbad";
			case VOC.ADSS:
					return "portrait_adss";
		}

		return "John Doe";
	}
	
	/// <summary>
	/// Any value without a case, such as a cast integer, returns "No Stat".
	/// </summary>
	public static string StatDescriptionGet(STAT stat)
	{
		switch (stat)
		{
			case STAT.AIR_ATK_POW:
					return "Aircraft Attack Power";
			case STAT.AIR_HP:
					return "Aircraft Health";
			case STAT.AIR_SLOT:
					return "Aircraft Slot";
			case STAT.AIR_SPD:
					return "Aircraft Speed";
			case STAT.GBAD_ATK_POW:
					return "GBAD Attack Power";
			case STAT.GBAD_HP:
					return "GBAD Health";
			case STAT.GBAD_SLOT:
					return "GBAD SLOT";
			case STAT.UNLOCK:
					return "Unlock Unit";
			case STAT.PROCUREMENT_COST:
					return "Procurement cost";
			case STAT.SCOUT_ATK_COST:
					return "Scout & Attack Cost";
			case STAT.VP_GEN_CAP:
					return "Credits Drop & Cap";
			case STAT.BUILDING_HP:
					return "Building Health";
		}

		return "No Stat";
	}

	#endregion
}
