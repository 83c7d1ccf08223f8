/*
 * Fills a unit or structure detail panel from the config facade. Each ShowInfo overload first
 * writes every text label through InfoSet, then calls VocSet once per stat to pick the vocation
 * shown beside it. Labels and vocation widgets sit in arrays indexed by enum value. Every text
 * change and sprite change goes through the two events when they have handlers, so an owner can
 * take over rebuilding.
 */
using UnityEngine;
using System;

/// <summary>
/// Details of one unit or structure: name, description, the player's upgraded stats, physical
/// details and damage ratings. Its vocation part shows, for each upgradable stat, the portrait and
/// level of the vocation that upgrades it (the wiring CfgUpgradeInfo applies to the stats).
/// </summary>
public class PanelUnitInfo : MonoBehaviour {
	public enum LBL {
		NAME,
		DESCRIPTION,
		HP,
		DMG,
		SPD,
		RATE_OF_FIRE,
		RANGE,
		COST,
		LENGTH,
		WING_SPAN,
		HEIGHT,
		MAX_SPD,
		CEILING,
		MAX_RANGE,
		COMBAT_RADIUS,
		DMG_LAND,
		DMG_AIR
	}

	public enum STAT {
		HP,
		DMG,
		SPD,
		COST
	}

	/// <summary>
	/// Indexed by (int)LBL, so the array order must follow the enum; a shorter array makes LblSet
	/// throw for the later ids.
	/// </summary>
	[SerializeField]
	[EnumArrayMap(typeof(LBL))]
	private tk2dTextMesh[] mLbls;

	[SerializeField]
	private GameObject mPanelVoc;

	[SerializeField]
	[EnumArrayMap(typeof(STAT))]
	private tk2dSprite[] mVocSprites;

	[SerializeField]
	[EnumArrayMap(typeof(STAT))]
	private tk2dTextMesh[] mVocLbls;

	/// <summary>
	/// With a handler attached, the label is handed to it instead of being rebuilt here, so the
	/// handler must do the ForceBuild.
	/// </summary>
	public event Action<tk2dTextMesh> mOnLblUpdate;
	/// <summary>
	/// With a handler attached, it gets the sprite and its name, and SetSprite is not called here.
	/// </summary>
	public event Action<tk2dBaseSprite, string> mOnSpriteUpdate;

	/// <summary>
	/// ShowInfo never touches this, so the owner decides whether the vocation part shows at all.
	/// </summary>
	public bool activatePanelVoc { set { mPanelVoc.SetActive(value); } }

	//================================
	public void ShowInfo(UNITS unit) {
		CfgMgrFacade cfg = CfgMgrFacade.Instance;
		InfoSet(cfg.UnitInfoGet(unit), cfg.MyUnitInfoAttrGet(unit));

		VocSet(STAT.HP, CfgUpgradeInfo.VOC.AFE_FE);
		VocSet(STAT.DMG, CfgUpgradeInfo.VOC.WSO);
		VocSet(STAT.SPD, CfgUpgradeInfo.VOC.ACS);
		VocSet(STAT.COST, CfgUpgradeInfo.VOC.AFE_M);
	}

	public void ShowInfo(STRUCTURES structure) {
		CfgMgrFacade cfg = CfgMgrFacade.Instance;
		InfoSet(cfg.StructureInfoGet(structure), cfg.MyStructureInfoAttrGet(structure));

		// Only these three structures take ADSS for hit points; every other structure takes AOSX.
		bool isGBAD = (structure==STRUCTURES.GBAD_IHAWK || structure==STRUCTURES.GBAD_IGLA || structure==STRUCTURES.GBAD_SPYDER);
		VocSet(STAT.HP, isGBAD ? CfgUpgradeInfo.VOC.ADSS : CfgUpgradeInfo.VOC.AOSX);
		VocSet(STAT.DMG, CfgUpgradeInfo.VOC.UAV_PILOT);
		// Structure speed is never upgraded.
		VocSet(STAT.SPD, CfgUpgradeInfo.VOC.NONE);
		VocSet(STAT.COST, CfgUpgradeInfo.VOC.AFE_M);
	}

	//=================================
	private void InfoSet(CfgUnitInfo info, CfgUnitInfo.Attr attr) {
		CfgUnitInfo.MiscInfo misc = info.miscInfo;

		LblSet(LBL.NAME, info.name);
		LblSet(LBL.DESCRIPTION, info.description);
		LblSet(LBL.HP, Util.StrNumberFormat(attr.mHP));
		LblSet(LBL.DMG, Util.StrNumberFormat(attr.mDmgPerShot));
		LblSet(LBL.SPD, Util.StrNumberFormat(attr.mSpd));
		// "0.##" keeps at most two decimals, e.g. 2.456 gives "2.46" and 2 gives "2".
		LblSet(LBL.RATE_OF_FIRE, attr.mRateOfFire.ToString("0.##"));
		LblSet(LBL.RANGE, attr.mRange.ToString("0.##"));
		LblSet(LBL.COST, Util.StrNumberFormat(attr.mUnitCost));
		LblSet(LBL.LENGTH, misc.mLength);
		LblSet(LBL.WING_SPAN, misc.mWindSpan);
		LblSet(LBL.HEIGHT, misc.mHeight);
		LblSet(LBL.MAX_SPD, misc.mMaxSpd);
		LblSet(LBL.CEILING, misc.mCeiling);
		LblSet(LBL.MAX_RANGE, misc.mMaxRange);
		LblSet(LBL.COMBAT_RADIUS, misc.mCombatRadius);
		LblSet(LBL.DMG_LAND, RatingStrGet(info.DamageRatingGet(UNIT_CATEGORY.LAND)));
		LblSet(LBL.DMG_AIR, RatingStrGet(info.DamageRatingGet(UNIT_CATEGORY.AIR)));
	}

	/// <summary>
	/// A stat with no vocation (NONE) hides its portrait and label.
	/// </summary>
	private void VocSet(STAT stat, CfgUpgradeInfo.VOC voc) {
		// Both arrays are indexed by (int)STAT and must follow that enum's order.
		tk2dSprite sprite = mVocSprites[(int)stat];
		tk2dTextMesh lbl = mVocLbls[(int)stat];
		bool hasVoc = (voc!=CfgUpgradeInfo.VOC.NONE);
		// Activity is set before the NONE check, so a panel reused after a unit hides a portrait
		// left over from before.
		sprite.gameObject.SetActive(hasVoc);
		lbl.gameObject.SetActive(hasVoc);
		if(!hasVoc) return;

		CfgMgrFacade cfg = CfgMgrFacade.Instance;
		int lvl = cfg.myCfgGame.cfgUpgradeProgress.UpgradeLvlCurGet(voc);
		// The text is the vocation's acronym, then " Lv.", then its current upgrade level.
		lbl.text = cfg.UpgradeInfoHeadingDescriptionGet(voc).acronym + " Lv." + lvl;
		LblUpdate(lbl);

		string spriteName = CfgUpgradeInfo.SpriteNameGet(voc);
		if(mOnSpriteUpdate!=null) {
			mOnSpriteUpdate(sprite, spriteName);
		} else {
			sprite.SetSprite(spriteName);
		}
	}

	private static string RatingStrGet(DMG_RATING rating) {
		switch(rating) {
		case DMG_RATING.GOOD: return "Good";
		case DMG_RATING.SUPERB: return "Superb";
		}
		// Every other rating shows a dash.
		return "-";
	}

	private void LblSet(LBL id, string txt) {
		tk2dTextMesh lbl = mLbls[(int)id];
		lbl.text = txt;
		LblUpdate(lbl);
	}

	private void LblUpdate(tk2dTextMesh lbl) {
		if(mOnLblUpdate!=null) {
			mOnLblUpdate(lbl);
		} else {
			lbl.ForceBuild();
		}
	}
}
