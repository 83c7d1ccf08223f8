/*
 * Connects the defence setup HUD and its equip and match-making windows to the player's config.
 * The constructor wires slot events between HUD and windows, VP collection, the attack check and
 * upgrade progress; UnInit detaches the upgrade-progress handler. OnGameInfoInit fills the unit
 * and GBAD selectors from the saved deploy types, locks pilot and GBAD slots above the current
 * upgrade level and shows any pending promotion. Later upgrade events unlock slots below the new
 * limit, and equip changes write the new type into config and then into the HUD or the game's
 * spawn list.
 */
using UnityEngine;


public class ServiceDefSetupUI : ServiceDefSetup
{
    private WndEquipUnit        mWndEquipUnit;
    private WndEquipGBAD        mWndEquipGBAD;
    private WndMatchMake        mWndMatchMake;

    public ServiceDefSetupUI(   SceneRtsGameDefenceSetup scene,
                                RtsGameDefenceSetup      game,
                                RtsHudDefenceSetup       hud,
                                WndEquipUnit             wndUnit,
                                WndEquipGBAD             wndGBAD,
                                WndMatchMake             wndMatchMake )
    : base(scene, game, hud)
    {
        mWndEquipUnit = wndUnit;
		mWndEquipGBAD = wndGBAD;
        mWndMatchMake = wndMatchMake;

        // Each window's lock check is set to that window's own LockedEval method.
        mWndEquipGBAD.wnd.OnLockedEval = new WndEquip.OnLockedEvalCb(mWndEquipGBAD.LockedEval);
        mWndEquipUnit.wnd.OnLockedEval = new WndEquip.OnLockedEvalCb(mWndEquipUnit.LockedEval);
        // HUD slot-state changes are forwarded straight to the GBAD window's slot selector.
        mHud.mOnSlotDeployedStruct   += mWndEquipGBAD.wnd.SlotSelectDeployedSet;
        mHud.mOnSlotAvailableStruct  += mWndEquipGBAD.wnd.SlotSelectEquippedeSet;
        mGame.OnVpCollect            += OnBtnResourceVpCollect;
        mWndMatchMake.OnAtkEvalCbSet( OnOppAtkEval );
        mWndEquipUnit.mOnSlotEquipped+= OnSlotEquippedUnit;
        mWndEquipGBAD.mOnSlotEquipped+= OnSlotEquippedGBAD;
        
        CfgMgrFacade.Instance.mOnUpgradeProgressUpdate += OnUpgradeProgressUpdate;
    }
    public override void UnInit()
    {
        CfgMgrFacade cfg = CfgMgrFacade.Instance;
        // Null-checked, since UnInit can run when the facade instance is null.
        if (cfg != null) cfg.mOnUpgradeProgressUpdate -= OnUpgradeProgressUpdate;
    }
    public override void OnGameInfoInit()
    {
        CfgMgrFacade cfg = CfgMgrFacade.Instance;

        // (1) unit / gbad deploy type selectors
        mWndEquipUnit.SlotSelectInit(cfg.myCfgGame.cfgDeployInfoAtk.deployTypes);
        STRUCTURES[] types = cfg.myCfgGame.cfgDeployInfoDef.deployTypes;
        mWndEquipGBAD.SlotSelectInit(types);
        mHud.DeployPanelStructInit(types);

        // (2.1) Lock the pilot / GBAD slots until new promotion happens
		SlotLockedSet( CfgUpgradeInfo.VOC.PILOT, true );
		SlotLockedSet( CfgUpgradeInfo.VOC.AWO_GBAD, true );

        // (3) Check if player just got promoted and show a messages
        PlayerRankPromotionEval();
    }
    private void SlotLockedSet( CfgUpgradeInfo.VOC voc, bool evalLocked )
    {
        Debug.Log("LOCK SETT:" + voc + " EVAL:" + evalLocked);
		// Only PILOT and AWO_GBAD have slots here; every other VOC returns at once.
		if ( voc != CfgUpgradeInfo.VOC.PILOT &&
		     voc != CfgUpgradeInfo.VOC.AWO_GBAD ) return;

		bool 		isPilot		= voc == CfgUpgradeInfo.VOC.PILOT;
		WndEquip	wnd			= isPilot ? mWndEquipUnit.wnd : mWndEquipGBAD.wnd;
		STR_DEF		baseT		= isPilot ? STR_DEF.UNLOCK_SLOT_PILOT : STR_DEF.UNLOCK_SLOT_GBAD;
        int         curUpgrade  = CfgMgrFacade.Instance.myCfgGame.cfgUpgradeProgress.UpgradeLvlCurGet(voc);

        // The first locked index is the upgrade level plus 2: level 2 gives 4, and level 3 gives
        // 5.
        int firstLockedIdx = 3 + 1 + (curUpgrade-2); 

		if (evalLocked)
		{
            // Locks every index from firstLockedIdx through 11 and labels each with its unlock
            // level, which is the index minus 1; at level 2, slots 4 to 11 read levels 3 to 10.
            for (int i = firstLockedIdx; i < 11 + 1; i++)
			{
                int unlockLvl = (i-3) + 2;
				wnd.SlotSelectLockedLblSet(i, StringDefs.StrGet(baseT)+unlockLvl);
				wnd.SlotSelectLockedSet(i, true);
			}
		}
		else
		{
			// Unlocking clears the lock on every index below firstLockedIdx, with the level read
			// fresh from config rather than taken from the event; indices at or above it keep
			// their state.
			for (int i = 0; i < firstLockedIdx; i++)
			{
				wnd.SlotSelectLockedSet(i, false);
			}
		}
    }
	////////////////////////////////////////////////////////
	////////////////////////////////////////////////////////
    void OnUpgradeProgressUpdate( CfgUpgradeInfo.VOC    voc, int    lvl )
    {
        // Every VOC is forwarded to all three windows before the slot unlock below.
        mWndEquipGBAD .OnUpgradeProgress(voc, lvl);
        mWndEquipUnit .OnUpgradeProgress(voc, lvl);
        mWndMatchMake .OnUpgradeProgress(voc, lvl);

		switch(voc)
		{
		case CfgUpgradeInfo.VOC.PILOT:
		case CfgUpgradeInfo.VOC.AWO_GBAD:
            SlotLockedSet(voc, false);
			break;
		}
    }
    private void PlayerRankPromotionEval()
    {
        GlobalDataGame gdg = GlobalDataGame.Instance;
        if (gdg.isPlayerRankPromoted)
        {
            PlayerInfo pInfo = gdg.playerInfoMine;
            Notifier n = Notifier.Instance;
            n.Show(
                string.Format(StringDefs.StrGet(STR_DEF.MSG_LVL_UP), pInfo.level),
                Color.white
            );

            PlayerInfo.RankAttr rAttr = PlayerInfo.RankAttrGet(pInfo.level);
            n.Show( string.Format(StringDefs.StrGet(STR_DEF.MSG_PROMOTED), rAttr.mName),
                Color.white);
            // The flag is cleared after both notices, so each promotion is announced once.
            gdg.isPlayerRankPromoted = false;
        }
    }
    private void OnBtnResourceVpCollect(int vpCollected)
    {
        GlobalDataGame  gdg         = GlobalDataGame.Instance;
        // The same UTC date string is stored locally and sent through NetworkMgr.
        string          dateStrUtc  = DateTimeElapsed.DateUtcNowGet();
        gdg.MyVptUpdate(vpCollected);
        gdg.dateCollectedResourceVP = dateStrUtc;
        NetworkMgr.Instance.VictoryPtsCollectedDateSet(dateStrUtc);
        // The collected amount is shown floating at the collect button's position.
        mHud.lblVpCollect.Show( Util.StrNumberFormat(vpCollected), mGame.btnResourceCollectVpPos, 0.1f, false );        
    }

#region CALLBACKS
    private void OnSlotEquippedGBAD(STRUCTURES equippedT, int slotIdx)
    {
        CfgMgrFacade    cfg  = CfgMgrFacade.Instance;
        PlayerGameCfg   cg   = cfg.myCfgGame;

        // Writes the equipped type into the defence config first, then updates the HUD slot.
        cg.cfgDeployInfoDef.TypeSet(equippedT, slotIdx);
        mHud.DeployPanelStructSet(equippedT, slotIdx);
    }
	////////////////////////////////////////////////////////
    /// Called when one of the equipped slots changed 
	////////////////////////////////////////////////////////
    private void OnSlotEquippedUnit(UNITS equippedT, int slotIdx, UNITS prevSelected)
    {
        // update the info with new unit type selected
        CfgMgrFacade    cfg  = CfgMgrFacade.Instance;
        PlayerGameCfg   cg   = cfg.myCfgGame;

        cg.cfgDeployInfoAtk.TypeSet(equippedT, slotIdx);
        CfgDeployInfoAtk info = cg.cfgDeployInfoAtk;

        // The count is read for the type being replaced, which is removed from spawning with count
        // plus one in both branches, for example 3 when two are counted; the new type is added
        // only when it is not NONE.
        int deployedCount = info.CountGet(prevSelected);

        if ( equippedT != UNITS.NONE ) 
        {
            mGame.UnitSpawnRemove(prevSelected, deployedCount + 1);
            mGame.UnitSpawnAdd(equippedT);
        }
        else
        {
            mGame.UnitSpawnRemove(prevSelected, deployedCount + 1);
        }
    }
	////////////////////////////////////////////////////////
	// evalulate if Attack can go on, if there is any unit declared
	////////////////////////////////////////////////////////
    private bool OnOppAtkEval()
    {
        // The attack proceeds only when the attack deploy config is not empty; otherwise a red
        // notice is shown and false is returned.
        bool ret = ! CfgMgrFacade.Instance.myCfgGame.cfgDeployInfoAtk.IsEmpty();

        if ( ret == false ) Notifier.Instance.Show(StringDefs.StrGet(STR_DEF.NO_UNITS_TO_ATK),
                                                        Color.red);
        return ret;
    }
#endregion
}
