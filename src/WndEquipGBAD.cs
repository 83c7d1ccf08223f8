/*
 * Equip rules for a WndEquip whose equip buttons each carry one of three fixed structure types,
 * and whose select slots each record the type placed in them. Equipping charges the cost
 * difference between the old and new type when mVpEval is set. Refunding empties the slot and
 * returns the type's cost. Both report the slot's new type through mOnSlotEquipped. Lock checks
 * come from the structure unlock config, and upgrade progress refreshes costs or unlocks buttons.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(WndEquip))]
public class WndEquipGBAD : WndEquipExt
{
    [SerializeField] private bool mVpEval = true;
    
    private BtnSlotSelectGBAD[] mBtnSlotSelect;
    private BtnSlotEquipGBAD[] mBtnSlotEquip;
    public event Action<STRUCTURES, int> mOnSlotEquipped;

    protected override void OnAwake()
    {
        mBtnSlotSelect = GetComponentsInChildren<BtnSlotSelectGBAD>(true);
        mBtnSlotEquip = GetComponentsInChildren<BtnSlotEquipGBAD>(true);
        mWnd.mOnSlotSelectClick += OnSlotSelectClick;
    }

    protected override void OnStart()
    {
        // Equip button i takes structs[i] and its unit cost, so there can be at most three equip
        // buttons.
        var structs = new [] { STRUCTURES.GBAD_IHAWK, STRUCTURES.GBAD_IGLA, STRUCTURES.GBAD_SPYDER };
        var cfgMgr = CfgMgrFacade.Instance;

        for(int i=0; i<mBtnSlotEquip.Length; ++i)
        {
            int cost = cfgMgr.MyStructureInfoAttrGet(structs[i]).mUnitCost;
            mBtnSlotEquip[i].type = structs[i];
            mBtnSlotEquip[i].btn.CostSet(cost);

            mBtnSlotEquip[i].mOnInfoClick += OnInfoClick;
        }

		mWnd.mOnInfoBack += OnInfoBack;
    }
    
    void OnInfoBack()
	{
		// Leaving the info panel puts equip button 0 back to its first type.
		mBtnSlotEquip[0].type = STRUCTURES.GBAD_IHAWK;
    }
    
    public void SlotSelectInit(STRUCTURES[] structs)
    {
        // structs needs an entry for every select button.
        for(int i=0; i<mBtnSlotSelect.Length; ++i)
        {
            mBtnSlotSelect[i].type = structs[i];
        }
    }

	/// <summary>
	/// Locked means not yet unlocked; the config gives the unlock level through unlockLvl. This
	/// matches OnLockedEvalCb.
	/// </summary>
	public bool LockedEval(int slotIdx, out int unlockLvl)
	{
		return !CfgMgrFacade.Instance.MyStructureUnlocked(mBtnSlotEquip[slotIdx].type, out unlockLvl);
    }
    
	bool UnLockedEval(int slotIdx)
	{
        int unlockedLvl;
		return CfgMgrFacade.Instance.MyStructureUnlocked(mBtnSlotEquip[slotIdx].type, out unlockedLvl);
    }

    protected override void OnSlotSelectClick(int slotIdx)
    {
        // Marks as equipped the equip buttons whose type equals the clicked slot's type.
        Func<int, bool> OnEquipEval = equipidx =>
		{
			return mBtnSlotEquip[equipidx].type == mBtnSlotSelect[slotIdx].type;
        };

        mWnd.OnSlotSelectEquipEval(OnEquipEval);
    }
    
    protected override bool OnBtnEquip(int slotIdx, int equipIdx)
    {
        var cfgMgr = CfgMgrFacade.Instance;
        var typeCur = mBtnSlotSelect[slotIdx].type;
        var typeNew = mBtnSlotEquip[equipIdx].type;

        // An empty slot has no previous cost. Filling it with a 40-cost type spends 40, while
        // swapping a 40-cost type for a 25-cost one credits 15.
        int costPrev = typeCur == STRUCTURES.NONE ? 0 : cfgMgr.MyStructureInfoAttrGet(typeCur).mUnitCost; 
        int costNew = cfgMgr.MyStructureInfoAttrGet(typeNew).mUnitCost;
        // With mVpEval off nothing is charged. A failed charge returns false, so the window
        // changes no state.
        if(mVpEval && !VpSpendEval(costPrev, costNew))
            return false;

        mBtnSlotSelect[slotIdx].type = typeNew;
        if(mOnSlotEquipped != null)
            mOnSlotEquipped(typeNew, slotIdx);

        return true;
    }

    protected override int OnRefund(int slotIdx, int equipIdx)
    {
        var unitType = mBtnSlotEquip[equipIdx].type;
        // The slot is emptied, and the window then credits the returned cost.
        mBtnSlotSelect[slotIdx].type = STRUCTURES.NONE;

        if(mOnSlotEquipped != null)
            mOnSlotEquipped(STRUCTURES.NONE, slotIdx);

        MonoBehaviour.print(("REFUND:" + unitType + " SLOT:" + slotIdx));
        return CfgMgrFacade.Instance.MyStructureInfoAttrGet(unitType).mUnitCost;
    }

    void OnInfoClick(BtnSlotEquipGBAD btnEquip)
    {
        mWnd.panelInfo.ShowInfo(btnEquip.type);
    }

	public override void OnUpgradeProgress(CfgUpgradeInfo.VOC voc, int lvl)
    {
        MonoBehaviour.print("UPGRDE PROGGG:" + voc);

        var cfgMgr = CfgMgrFacade.Instance;
        switch(voc)
        {
        case CfgUpgradeInfo.VOC.AFE_M:
            // Refreshes the displayed cost of every button that has a type.
            for(int i=0;i<mBtnSlotEquip.Length; ++i)
            {
                if(mBtnSlotEquip[i].type == STRUCTURES.NONE)
                    continue;

                var cost = cfgMgr.MyStructureInfoAttrGet(mBtnSlotEquip[i].type).mUnitCost;
                mBtnSlotEquip[i].btn.CostSet(cost);
            }
            break;
        case CfgUpgradeInfo.VOC.AFE:
			// Makes locked buttons whose structure is now unlocked available.
			mWnd.SlotEquipUnlockEval(UnLockedEval);
            break;
        }
    }
}
