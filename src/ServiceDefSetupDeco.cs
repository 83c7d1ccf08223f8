/*
 * Keeps decoration counts, credits and the decoration window in step during defence setup. A click
 * in the window calls MyVptSpend with false; only if that returns true does it set the game's
 * deploy type and close the window. When the game reports the deco placed, the count is added, the
 * layout saved and MyVptSpend called with true. Removal and a full structure reset refund credits,
 * adjust the saved counts and refresh each type's remaining count in the window. The constructor
 * adds four handlers and UnInit removes the same four.
 */
using UnityEngine;


/// <summary>
/// Defence Setup Decoration Service
/// </summary>
public class ServiceDefSetupDeco : ServiceDefSetup
{
    WndDecoration mWndDeco;

    /// <summary>
    /// Listens to the deco window, the game and the scene, and unsubscribes from them in UnInit.
    /// </summary>
    public ServiceDefSetupDeco( SceneRtsGameDefenceSetup scene, RtsGameDefenceSetup game, RtsHudDefenceSetup hud,
                                WndDecoration wndDeco)
    : base(scene, game, hud)
    {
        mWndDeco = wndDeco;
        mWndDeco.mOnDecoClicked += OnWndDecoBuild;
        mGame.OnDecoDeployed    += OnDecoDeployed;
        mGame.mOnDecoRemoved    += OnDecoRemoved;
        mScene.mOnStructureReset+= OnStructureAllReset;
    }
	////////////////////////////////////////////////////////
	// ServiceDefSetup
	////////////////////////////////////////////////////////
    public override void OnGameInfoInit()
    {
        // kick off gui loading ahead of time
        mWndDeco.ForceBuild();
        // Update gui based on deco counts in cfg
        CfgDeployInfoDeco decoInfo = CfgMgrFacade.Instance.myCfgGame.cfgDeployInfoDeco;
        // Walks the first 9 DECORATIONS values by index.
        for (int i = 0; i < (int)DECORATIONS.MAX; i++)
        {
            // Each type's remaining count is read from the saved deploy config, so the window
            // reflects the stored layout before any change.
            DECORATIONS t = (DECORATIONS)i;
            mWndDeco.DecoCountSet(t, decoInfo.RemainingGet(t));
        }
    }
    public override void UnInit()
    {
        mWndDeco.mOnDecoClicked -= OnWndDecoBuild;
        mGame.OnDecoDeployed    -= OnDecoDeployed;
        mGame.mOnDecoRemoved    -= OnDecoRemoved;
        mScene.mOnStructureReset-= OnStructureAllReset;
    }
	////////////////////////////////////////////////////////
	////////////////////////////////////////////////////////
    void OnWndDecoBuild( DECORATIONS type, int slot )
    {
        GlobalDataGame gdg = GlobalDataGame.Instance;
        CfgMgrFacade   cfg = CfgMgrFacade.Instance;
        int            cost = cfg.DecoInfoGet(type).cost;

        // If MyVptSpend returns false, nothing else happens: no deploy type is set and the window
        // stays open.
        if ( ! gdg.MyVptSpend(cost, false) ) return;

        mGame.DecoDeployTypeSet(type);
        mWndDeco.transitionDur = 0.3f;
        mWndDeco.WndClose();
    }
	////////////////////////////////////////////////////////
	////////////////////////////////////////////////////////
    void OnDecoDeployed(RtsObjectDeco decoDeployed)
    {
        DECORATIONS t = decoDeployed.type;
        CfgDeployInfoDeco decoInfo = CfgMgrFacade.Instance.myCfgGame.cfgDeployInfoDeco;

        // (1) Update cfg data
        decoInfo.CountAdd(t);
        mScene.CfgLayoutDecoSave();

        // (2) Deduct from gdg
        {
            GlobalDataGame gdg = GlobalDataGame.Instance;
            CfgMgrFacade   cfg = CfgMgrFacade.Instance;
            int            cost = cfg.DecoInfoGet(t).cost;

            // Called with true here, unlike the call in OnWndDecoBuild; its return value is not
            // checked.
            gdg.MyVptSpend(cost, true);
        }

        // (3) Update count on gui
        mWndDeco.DecoCountSet(t, decoInfo.RemainingGet(t));
    }
	////////////////////////////////////////////////////////
	////////////////////////////////////////////////////////
    void OnDecoRemoved(RtsObjectDeco decoDeployed)
    {
        DECORATIONS t = decoDeployed.type;
        CfgMgrFacade cfg = CfgMgrFacade.Instance;
        CfgDeployInfoDeco decoInfo = cfg.myCfgGame.cfgDeployInfoDeco;
        // The refund amount is the type's listed cost from the config.
        int cost = cfg.DecoInfoGet(t).cost;

        // (1) Refund guesstimated amount of VP
        RefundVp(cost);

        // (2) Update cfg, others
        CfgMgrFacade.Instance.myCfgGame.cfgDeployInfoDeco.CountRemove(t);
        mScene.CfgLayoutDecoSave();
        // The remaining count is read after CountRemove, so the window shows the type's updated
        // count.
        mWndDeco.DecoCountSet(t, decoInfo.RemainingGet(t));
    }
	////////////////////////////////////////////////////////
	////////////////////////////////////////////////////////
    void OnStructureAllReset()
    {
        // (1) Update cfg data, and release all slots
        CfgMgrFacade cfg = CfgMgrFacade.Instance;
        CfgDeployInfoDeco decoInfo = cfg.myCfgGame.cfgDeployInfoDeco;

        // -- sum up vp loss and refund
        int cost = 0;
        // Sums count times cost over every type; for example, two of a type costing 100 and one
        // costing 50 give 250. The counts are read before SlotInfoReset runs, and nothing is
        // refunded when the sum is zero.
        for (int i = 0; i < (int)DECORATIONS.MAX; i++)
        {
            cost += decoInfo.CountGet((DECORATIONS)i) * cfg.DecoInfoGet((DECORATIONS)i).cost;
        }
        if (cost > 0) RefundVp(cost);

        //  -- reset cfg
        decoInfo.SlotInfoReset();
        mScene.CfgLayoutDecoSave();

        // (2) Update count on gui
        for (int i = 0; i < (int)DECORATIONS.MAX; i++)
        {
            DECORATIONS t = (DECORATIONS)i;
            mWndDeco.DecoCountSet(t, decoInfo.RemainingGet(t));
        }
    }
	////////////////////////////////////////////////////////
	////////////////////////////////////////////////////////
    void RefundVp(int cost)
    {
        GlobalDataGame.Instance.MyVptUpdate( cost );
        // Adds the amount back through MyVptUpdate and shows it in green, formatted by
        // Util.StrNumberFormat.
        Notifier.Instance.Show( Util.StrNumberFormat(cost) + " credits refunded.", Color.green);
    }
	////////////////////////////////////////////////////////
	////////////////////////////////////////////////////////
    public void LayoutAnomalyEval()
    {
    }
}
