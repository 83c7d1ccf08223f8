/*
 * Keeps the victory-point generator's rate and cap matched to the AWO_C3 upgrade level.
 * OnGameInfoInit sets them up along with the saved collection date. Each AWO_C3 upgrade event
 * first collects and reports pending points, then recalculates the rate and cap, and every other
 * upgrade type is ignored.
 */
using UnityEngine;


/// 
/// Upgrades Service During Def Setup
/// 
public class ServiceDefSetupUpgrades : ServiceDefSetup
{
    public ServiceDefSetupUpgrades( SceneRtsGameDefenceSetup scene, 
                                    RtsGameDefenceSetup      game, 
                                    RtsHudDefenceSetup       hud )
    : base(scene, game, hud)
    {
        CfgMgrFacade.Instance.mOnUpgradeProgressUpdate += OnUpgradeProgressUpdate;
    }
    public override void UnInit()
    {
        CfgMgrFacade cfg = CfgMgrFacade.Instance;
        if (cfg != null) cfg.mOnUpgradeProgressUpdate -= OnUpgradeProgressUpdate;
    }
    public override void OnGameInfoInit()
    {
        VpGenAndCapSetup(true);
    }
    private void OnUpgradeProgressUpdate( CfgUpgradeInfo.VOC    voc, int    lvl )
    {
        switch(voc)
        {
        case CfgUpgradeInfo.VOC.AWO_C3:
            {
                // Roll over vp count when AWO upgrade improved
                int vpCollected = mGame.BtnResourceVpCollect();
                // Collection runs before VpGenAndCapSetup, so pending points are taken before the
                // rate changes.
                Notifier.Instance.Show( Util.StrNumberFormat(vpCollected) + 
                                        " credits collected during upgrade", Color.green);
                VpGenAndCapSetup();
            }
            break;
        }
    }

    private void VpGenAndCapSetup(bool init = false)
    {
        GlobalDataGame  gdg = GlobalDataGame.Instance;
        CfgMgrFacade    cfg = CfgMgrFacade.Instance;
        // Update Victory Points capcacity and generation rate
        int GEN_BASE = GameDefs.VP_GEN_DEFAULT;
        int CAP_BASE = GameDefs.VP_CAP_DEFAULT;

        // Both values apply the same AWO_C3 upgrade to their own default base; the button then
        // also receives gen * 12, for example 120 for a rate of 10.
        int gen           = cfg.MyUpgradeStatCurApply(CfgUpgradeInfo.VOC.AWO_C3, GEN_BASE);
        int cap           = cfg.MyUpgradeStatCurApply(CfgUpgradeInfo.VOC.AWO_C3, CAP_BASE);

        gdg.victoryPtsCap = cap;

        // The init path also passes the saved collection date; later updates pass only the new
        // rate and the derived value.
        if (init)
        {
            mGame.BtnResourceVpInit     ( gdg.dateCollectedResourceVP, gen, gen * 12);
        }
        else
        {
            mGame.BtnResourceVpUpdate   (                              gen, gen * 12);
        }
    }
}
