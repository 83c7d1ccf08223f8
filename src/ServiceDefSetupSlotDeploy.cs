/*
 * Ties defence structure slots to the saved defence layout. OnGameInfoInit restores each slot from
 * the saved slot-to-collection map, then destroys any structures the game reported as layout
 * anomalies and saves the corrected map. After that, every slot add or remove updates the HUD slot
 * and rewrites the map, and a full reset clears the slot info and marks typed slots available
 * again; each of these changes ends in CfgLayoutDefenceSave. A newly deployed structure goes into
 * the slot currently selected on the HUD.
 */
using UnityEngine;

/// <summary>
/// Defence Setup Service
/// </summary>
public class ServiceDefSetupSlotDeploy : ServiceDefSetup
{
	////////////////////////////////////////////////////////
	// ServiceDefSetup
	////////////////////////////////////////////////////////
    private UnitStructure[] mStructAnomalies;

    public ServiceDefSetupSlotDeploy(SceneRtsGameDefenceSetup scene, RtsGameDefenceSetup game, RtsHudDefenceSetup hud)
    : base(scene, game, hud)
    {
        mGame.OnStructureDeployed   += OnStructureDeployed;
        mGame.OnLayoutAnomalyFound  += OnLayoutAnamolyFound;
        mScene.mOnStructureReset    += OnStructureAllReset;
    }
    public override void UnInit()
    {
        mGame.deploySlotDef.mOnSlotAdd    -= OnStructSlotAdd;
        mGame.deploySlotDef.mOnSlotRemove -= OnStructSlotRemove;
    }
    public override void OnGameInfoInit()
    {
        // Removing before adding keeps a single subscription each if this runs more than once. It
        // also leaves no handler attached while LayoutSlotInit assigns the saved slots, so any add
        // or remove event raised there saves nothing.
        mGame.deploySlotDef.mOnSlotAdd    -= OnStructSlotAdd;
        mGame.deploySlotDef.mOnSlotRemove -= OnStructSlotRemove;
        LayoutSlotInit();
        mGame.deploySlotDef.mOnSlotAdd    += OnStructSlotAdd;
        mGame.deploySlotDef.mOnSlotRemove += OnStructSlotRemove;

        // Runs after restoration, so anomalies reported by then are destroyed and the map is saved
        // without them.
        LayoutAnomalyEval();
    }
    private void LayoutSlotInit()
    {
        CfgMgrFacade cfg = CfgMgrFacade.Instance;
        int[] defSlotCollectionMap = cfg.myCfgGame.cfgDeployInfoDef.MapGet();

        for (int i = 0; i < GameDefs.DEPLOY_SLOT_MAX; i++)
        {
            // The saved map holds one collection index per slot, with -1 for none; a slot is shown
            // as deployed on the HUD only when it has an index and SlotAssign succeeds.
            int             colIdx  = defSlotCollectionMap[i];
            bool            success = mGame.deploySlotDef.SlotAssign(i, colIdx);
            if (colIdx != -1 && success) mHud.DeployPanelStructSetDeployed(i);
        }
    }
	////////////////////////////////////////////////////////
	////////////////////////////////////////////////////////
    private void OnStructureDeployed(UnitStructure unitDeployed)
    {
        // The structure goes into whichever slot the HUD has selected at the moment it is
        // deployed.
        int curDefSlotDeploying = mHud.selectedDeploySlotCur;
        mGame.deploySlotDef.SlotAssign(curDefSlotDeploying, unitDeployed);
    }
	////////////////////////////////////////////////////////
	////////////////////////////////////////////////////////
    void OnLayoutAnamolyFound(UnitStructure[] structAnomalies)
    {
        // Only stored here; the structures are destroyed later, in LayoutAnomalyEval.
        mStructAnomalies = structAnomalies;
    }

    public void LayoutAnomalyEval()
    {
        if (mStructAnomalies != null)
        {
            Debug.Log("FOUND ANOMALY!" + mStructAnomalies.Length);
            StuctureDeploySlotDef slotDef = mGame.deploySlotDef;
            for (int i = 0; i < mStructAnomalies.Length; i++)
            {
                // After every flagged structure is destroyed, the map is rebuilt from the slot def
                // and saved, and the list is cleared, so a second call does nothing.
                mStructAnomalies[i].RTSObjDestroy();
            }
            CfgMgrFacade.Instance.myCfgGame.cfgDeployInfoDef.MapSet(slotDef.SlotToCollectionMapGet());
            mStructAnomalies = null;
            mScene.CfgLayoutDefenceSave();
        }
    }
	////////////////////////////////////////////////////////
	////////////////////////////////////////////////////////
    void OnStructureAllReset()
    {
        PlayerGameCfg cfgGame = CfgMgrFacade.Instance.myCfgGame;
        cfgGame.cfgDeployInfoDef.SlotInfoReset();

        // update defence slot GUI accord
        for (int i = 0; i < GameDefs.DEPLOY_SLOT_MAX; i++)
        {
            // After the reset, each slot whose type is not NONE is shown as available on the HUD;
            // slots with no type are left as they are.
            STRUCTURES type = cfgGame.cfgDeployInfoDef.TypeGet(i);
            if (type != STRUCTURES.NONE)
                mHud.DeployPanelStructSetAvailable(i);
        }

        mScene.CfgLayoutDefenceSave();
    }
	////////////////////////////////////////////////////////
	////////////////////////////////////////////////////////
    void OnStructSlotAdd(int slotIdx)
    {
        mHud.DeployPanelStructSetDeployed(slotIdx);
        StuctureDeploySlotDef defSlot = mGame.deploySlotDef;

        // Saves the type of this one slot and the collection index of every slot (a structure
        // removed before shifted the indices after it), then saves the layout.
        CfgMgrFacade.Instance.myCfgGame.cfgDeployInfoDef.
        SlotInfoSet(slotIdx, defSlot.SlotToCollectionMapGet(slotIdx), defSlot.SlotTypeGet(slotIdx), false);
        CfgMgrFacade.Instance.myCfgGame.cfgDeployInfoDef.MapSet(defSlot.SlotToCollectionMapGet());

        mScene.CfgLayoutDefenceSave();
    }
	////////////////////////////////////////////////////////
	////////////////////////////////////////////////////////
    void OnStructSlotRemove(int slotIdx)
    {
        // Only the map is rewritten on removal; the slot's type entry is left as it was.
        mHud.DeployPanelStructSetAvailable(slotIdx);

        CfgMgrFacade.Instance.myCfgGame.cfgDeployInfoDef.MapSet(mGame.deploySlotDef.SlotToCollectionMapGet());
        mScene.CfgLayoutDefenceSave();
    }
}
