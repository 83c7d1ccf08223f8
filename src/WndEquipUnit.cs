/*
 * Drives the unit version of an equip window, where a row of equip buttons holds unit types and
 * costs and a set of select slots each receive one equipped unit. Awake collects both button
 * arrays from the children, including inactive ones, and Start gives the equip buttons three fixed
 * unit types by position and wires their info clicks. The equip and refund overrides change a
 * select slot's unit type and raise mOnSlotEquipped with the new type, the slot index and the
 * previous type. Upgrade progress either refreshes the equip costs or re-evaluates which units are
 * unlocked.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(WndEquip))]
public class WndEquipUnit : WndEquipExt {
	private BtnSlotSelectUnit[] mBtnSlotSelect;
	private BtnSlotEquipUnit[] mBtnSlotEquip;

	[SerializeField] private bool mVpEval = true;

	public event Action<UNITS, int, UNITS> mOnSlotEquipped; // equipped, index, selected

	// EVENTS
	protected override void OnAwake() {
		mBtnSlotSelect = GetComponentsInChildren<BtnSlotSelectUnit>(true);
		mBtnSlotEquip = GetComponentsInChildren<BtnSlotEquipUnit>(true);
	}

	protected override void OnStart() {
		UNITS[] units = { UNITS.AIR_APACHE, UNITS.AIR_F16, UNITS.AIR_F15 };

		CfgMgrFacade cfg = CfgMgrFacade.Instance;
		// The loop indexes units by equip button, so there must be no more equip buttons than the
		// three listed types.
		for(int i = 0;i <mBtnSlotEquip.Length;i++) {
			int cost = cfg.MyUnitInfoAttrGet(units[i]).mUnitCost;

			mBtnSlotEquip[i].type = units[i];
			mBtnSlotEquip[i].btn.CostSet(cost);
			mBtnSlotEquip[i].mOnInfoClick += OnInfoClick;
		}

		mWnd.mOnInfoBack += OnInfoBack;
	}


	private void OnInfoBack() {
		mBtnSlotEquip[0].type = UNITS.AIR_APACHE;
	}

	/// <summary>
	/// Returns true when the unit in the given equip slot is not unlocked, and passes out the
	/// unlock level reported by the config query.
	/// </summary>
	public bool LockedEval(int slotIdx, out int unlockLvl) {
		return !CfgMgrFacade.Instance.MyUnitUnlocked(mBtnSlotEquip[slotIdx].type, out unlockLvl);
	}

	/// <summary>
	/// This is the inverse of LockedEval with the unlock level discarded, and it is the predicate
	/// handed to SlotEquipUnlockEval on an AFE upgrade.
	/// </summary>
	private bool UnLockedEval(int slotIdx) {
		int unlockLvl;
		return(CfgMgrFacade.Instance.MyUnitUnlocked(mBtnSlotEquip[slotIdx].type, out unlockLvl));
	}

	// WND IMPLEMENTS
	public void SlotSelectInit(UNITS[] units) {
		CfgMgrFacade cfg = CfgMgrFacade.Instance;
		// Slots are filled by position, so units must have no more entries than there are select
		// buttons.
		for (int i = 0; i < units.Length; i++) {
			CfgUnitInfo info = cfg.UnitInfoGet(units[i]);
			mBtnSlotSelect[i].type = units[i];
			mBtnSlotSelect[i].btn.NameSet(info.name);
		}
	}

	protected override void OnSlotSelectClick(int slotIdx) {
		// The predicate captures slotIdx and reports, for any equip index, whether that equip
		// button holds the same unit type as the clicked select slot.
		Func<int, bool> equipEval = delegate(int equipidx) {
			return mBtnSlotEquip[equipidx].type == mBtnSlotSelect[slotIdx].type;
		};
		mWnd.OnSlotSelectEquipEval(equipEval);
	}

	protected override bool OnBtnEquip(int slotIdx, int equipIdx) {
		CfgMgrFacade cfg = CfgMgrFacade.Instance;
		UNITS typeCur = mBtnSlotSelect[slotIdx].type;
		UNITS typeNew = mBtnSlotEquip[equipIdx].type;

		// An empty slot (NONE) counts as cost 0. For example, swapping a slot that holds a
		// 300-cost unit for a 500-cost unit passes 300 and 500 to VpSpendEval.
		int costCur = typeCur != UNITS.NONE? cfg.MyUnitInfoAttrGet(typeCur).mUnitCost:0;
		int costNew = cfg.MyUnitInfoAttrGet(typeNew).mUnitCost;

		// When mVpEval is off, the VP check is skipped and the equip always succeeds.
		if(mVpEval && !VpSpendEval(costCur, costNew)) {
			return false;
		}


		// The slot is updated before the event fires, so listeners already see the new type.
		mBtnSlotSelect[slotIdx].type = typeNew;
		if(mOnSlotEquipped != null) {
			mOnSlotEquipped(typeNew, slotIdx, typeCur);
		}

		return true;
	}

	protected override int OnRefund(int slotIdx, int equipIdx) {
		UNITS cur = mBtnSlotSelect[slotIdx].type;
		UNITS typeRefunded = mBtnSlotEquip[equipIdx].type;

		mBtnSlotSelect[slotIdx].type = UNITS.NONE;

		if(mOnSlotEquipped != null) {
			mOnSlotEquipped(UNITS.NONE, slotIdx, cur);
		}

		MonoBehaviour.print("REFUND:" + typeRefunded + " SLOT:" + slotIdx);
		// The amount returned is the cost of the equip button's type, not the cost of the type
		// that was cleared from the slot.
		return CfgMgrFacade.Instance.MyUnitInfoAttrGet(typeRefunded).mUnitCost;
	}

	private void OnInfoClick(BtnSlotEquipUnit btnEquip) {
		mWnd.panelInfo.ShowInfo(btnEquip.type);
	}

	public override void OnUpgradeProgress(CfgUpgradeInfo.VOC voc, int lvl) {
		CfgMgrFacade cfg = CfgMgrFacade.Instance;
		switch(voc) {
		case CfgUpgradeInfo.VOC.AFE_M:
			for(int i = 0;i <mBtnSlotEquip.Length;i++) {
				// Only AFE_M refreshes costs, and empty equip buttons are skipped. Other VOC
				// values apart from AFE are ignored.
				if(mBtnSlotEquip[i].type == UNITS.NONE) { continue; }

				int cost = cfg.MyUnitInfoAttrGet(mBtnSlotEquip[i].type).mUnitCost;

				mBtnSlotEquip[i].btn.CostSet(cost);
			}
			break;

		case CfgUpgradeInfo.VOC.AFE:
			mWnd.SlotEquipUnlockEval(UnLockedEval);
			break;
		}
	}
}
