/*
 * Gives every defense-faction unit created after Init a defensive behaviour extension with a
 * perimeter range of 2000; units of any other faction are ignored.
 */
using UnityEngine;

public class RtsGameContextMultiplayerDef : RtsGameContext {
    public RtsGameContextMultiplayerDef() {}

    //===========================================
    //  MonoBehaviour
    //===========================================
    public override void Init(UnitMgrFacade facade, RtsGameContextMain parent) {
        base.Init(facade, parent);
        mUnitMgrFacade.OnUnitCreated += OnUnitCreated;
    }

    //===========================================
    //  RtsGameContext
    //===========================================
    public override void InputProcessGame(InputContext<RTSInputContext> inputContext){
    }

    public override void InputProcessUI(InputContext<RTSInputContext> inputContext){
    }

    void OnUnitCreated(UnitBase unitCreated) {
        if (unitCreated.faction != FACTION.DEFENSE) return;
        UnitExtBehaviourDef defExt = unitCreated.ExtensionAdd<UnitExtBehaviourDef>();
        // Set right after the extension is added.
        defExt.perimeterRange = 2000;
    }
}
