using UnityEngine;

/// <summary>
/// Vocation upgrade window for one structure. Its slots list the vocations trained there with their
/// levels; the selected one shows its portrait, description, effect and the cost of its next level,
/// which UPGRADE buys. Buying spends the credits and raises the level, and NetworkMgr saves both
/// on the update events, as for the other spends.
/// </summary>
public class WndUpgrades : WndModalTransitionBase<WndUpgrades.BTN> {
	public enum BTN {
		CLOSE,
		UPGRADE,

		VOC_1,
		VOC_2,
		VOC_3,
		VOC_4
	}

	public enum SLOT {
		VOC_1,
		VOC_2,
		VOC_3,
		VOC_4
	}

	public enum LBL {
		HEADING,
		DESCRIPTION,
		LVL,
		STAT,
		UNLOCK_NXT
	}

	[SerializeField]
	[EnumArrayMap(typeof(BTN))]
	private tk2dUIItem[] mBtns;

	[SerializeField]
	[EnumArrayMap(typeof(LBL))]
	private tk2dTextMesh[] mLbls;

	/// <summary>
	/// Labels of the slot buttons BTN.VOC_1..VOC_4: acronym and level.
	/// </summary>
	[SerializeField]
	[EnumArrayMap(typeof(SLOT))]
	private BtnVocation[] mBtnVocs;

	/// <summary>
	/// Labels of the UPGRADE button: heading and cost.
	/// </summary>
	[SerializeField]
	private BtnVocation mBtnUpgrade;

	[SerializeField]
	private tk2dSprite mSpritePortrait;

	//--------------------------
	private STRUCTURES mStructureType = STRUCTURES.NONE;
	private CfgUpgradeInfo.VOC[] mVocs = new CfgUpgradeInfo.VOC[0];
	private int mSlotCur = -1;

	public STRUCTURES curStructureType { set { mStructureType = value; } }

	//================================
	protected override void OnAwake() {
	}

	protected override void OnWndOpen() {
		CfgMgrFacade cfg = CfgMgrFacade.Instance;
		mVocs = VocsGet(mStructureType);

		for(int i=0; i<mBtnVocs.Length; i++) {
			bool used = i < mVocs.Length;
			mBtns[(int)BTN.VOC_1 + i].gameObject.SetActive(used);
			mBtnVocs[i].gameObject.SetActive(used);
			if(!used) continue;

			CfgUpgradeInfo.VOC voc = mVocs[i];
			mBtnVocs[i].LblSetLvl(cfg.UpgradeInfoHeadingDescriptionGet(voc).acronym, LvlCurGet(voc));
			LblUpdate(mBtnVocs[i].lblPri);
			LblUpdate(mBtnVocs[i].lblSec);
		}

		SlotSelect(0);
	}

	/// <summary>
	/// Which vocations each structure trains; every vocation belongs to one structure. Structures
	/// with no upgrades get none.
	/// </summary>
	private static CfgUpgradeInfo.VOC[] VocsGet(STRUCTURES structure) {
		switch(structure) {
		case STRUCTURES.COMMAND_CENTER:
			return new CfgUpgradeInfo.VOC[] { CfgUpgradeInfo.VOC.AWO_C3, CfgUpgradeInfo.VOC.AIRIX, CfgUpgradeInfo.VOC.AOSX };
		case STRUCTURES.AIR_CRAFT_HANGAR:
			return new CfgUpgradeInfo.VOC[] { CfgUpgradeInfo.VOC.PILOT, CfgUpgradeInfo.VOC.WSO, CfgUpgradeInfo.VOC.ACS, CfgUpgradeInfo.VOC.AFE_FE };
		case STRUCTURES.GBAD_DEPOT:
			return new CfgUpgradeInfo.VOC[] { CfgUpgradeInfo.VOC.AWO_GBAD, CfgUpgradeInfo.VOC.ADSS };
		case STRUCTURES.GROUND_CONTROL_STATION:
			return new CfgUpgradeInfo.VOC[] { CfgUpgradeInfo.VOC.UAV_PILOT };
		case STRUCTURES.SERVICE_HANGAR:
			return new CfgUpgradeInfo.VOC[] { CfgUpgradeInfo.VOC.AFE, CfgUpgradeInfo.VOC.AFE_M };
		}
		return new CfgUpgradeInfo.VOC[0];
	}

	private static int LvlCurGet(CfgUpgradeInfo.VOC voc) {
		return CfgMgrFacade.Instance.myCfgGame.cfgUpgradeProgress.UpgradeLvlCurGet(voc);
	}

	//=================================
	private void SlotSelect(int slot) {
		if(slot >= mVocs.Length) return;
		mSlotCur = slot;

		CfgMgrFacade cfg = CfgMgrFacade.Instance;
		CfgUpgradeInfo.VOC voc = mVocs[slot];
		CfgUpgradeInfo.HeadingDescription info = cfg.UpgradeInfoHeadingDescriptionGet(voc);
		CfgUpgradeInfo.StatLvlInfo.Attr statCur = cfg.MyUpgradeStatCurGet(voc);
		int lvl = LvlCurGet(voc);
		int maxLvl;
		bool isMaxed = cfg.IsUpgradeMaxed(voc, lvl, out maxLvl);

		SpriteUpdate(mSpritePortrait, CfgUpgradeInfo.SpriteNameGet(voc));
		LblSet(LBL.HEADING, info.heading);
		LblSet(LBL.DESCRIPTION, info.description);
		LblSet(LBL.LVL, "Level " + lvl + "/" + maxLvl);

		string stat = CfgUpgradeInfo.StatDescriptionGet(cfg.UpgradeInfoStatGet(voc)) + " x" + statCur.multiplier.ToString("0.##");
		string unlockNxt = string.Empty;
		if(!isMaxed) {
			stat += " > x" + cfg.UpgradeInfoStatGet(voc, lvl + 1).multiplier.ToString("0.##");
			// Only the AFE's levels unlock units.
			if(voc==CfgUpgradeInfo.VOC.AFE) {
				string unitName = CfgUpgradeInfo.UnitUnlockNxtNameGet(lvl + 1);
				if(unitName.Length > 0) unlockNxt = "Next level unlocks " + unitName;
			}
		}
		LblSet(LBL.STAT, stat);
		LblSet(LBL.UNLOCK_NXT, unlockNxt);

		if(isMaxed) {
			mBtnUpgrade.LblSetLvl("MAX LEVEL", lvl);
		} else {
			mBtnUpgrade.LblSetCost("UPGRADE", cfg.UpgradeInfoStatGet(voc, lvl + 1).cost);
		}
		LblUpdate(mBtnUpgrade.lblPri);
		LblUpdate(mBtnUpgrade.lblSec);
		mBtns[(int)BTN.UPGRADE].enabled = !isMaxed;
	}

	/// <summary>
	/// The next level costs its own entry's cost. Too few credits spend nothing and raise the
	/// insufficient-credits notice.
	/// </summary>
	private void UpgradeBuy() {
		if(mSlotCur < 0 || mSlotCur >= mVocs.Length) return;

		CfgMgrFacade cfg = CfgMgrFacade.Instance;
		CfgUpgradeInfo.VOC voc = mVocs[mSlotCur];
		int lvl = LvlCurGet(voc);
		int maxLvl;
		if(cfg.IsUpgradeMaxed(voc, lvl, out maxLvl)) return;

		int cost = cfg.UpgradeInfoStatGet(voc, lvl + 1).cost;
		if(!GlobalDataGame.Instance.MyVptSpend(cost, true)) return;

		cfg.MyUpgradeProgressUpdate(voc, lvl + 1);

		mBtnVocs[mSlotCur].LblSetLvl(LvlCurGet(voc));
		LblUpdate(mBtnVocs[mSlotCur].lblSec);
		SlotSelect(mSlotCur);
	}

	//=========================
	private void LblSet(LBL id, string txt) {
		tk2dTextMesh lbl = mLbls[(int)id];
		lbl.text = txt;
		LblUpdate(lbl);
	}

	//---------------------------
	protected override tk2dUIItem[] BtnsGet() {
		return mBtns;
	}

	protected override void OnBtnClicked(BTN btnId) {
		switch(btnId) {
		case BTN.UPGRADE: {
			UpgradeBuy();
			break;
		}

		case BTN.VOC_1:
		case BTN.VOC_2:
		case BTN.VOC_3:
		case BTN.VOC_4: {
			SlotSelect(btnId - BTN.VOC_1);
			break;
		}
		}
	}
}
