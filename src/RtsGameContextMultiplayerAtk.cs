/*
 * Steers newly created offense units. On SELECT, while a unit type is chosen, it records the
 * screen point and the matching terrain point. When the facade reports a new OFFENSE unit, it
 * attaches the attack behaviour. It then sends the unit to the object under the recorded screen
 * point, or to the terrain point if there is none. So a SELECT has to come before the unit is
 * created for a target to be set.
 */
using UnityEngine;

public class RtsGameContextMultiplayerAtk : RtsGameContext {
    public RtsGameContextMultiplayerAtk() {}

    [SerializeField] TargetCursorBound mTargetCursorObj;
    [SerializeField] TargetCursorBound mTargetCursorGround;

    [SerializeField] LayerMask mLayerTerrain;

    Vector3 mTargetPosCur;
    Vector2 mScrnPosCur;

    UNITS mCurSelectedType = UNITS.NONE;
    public UNITS curSelectedUnitType {
        get { return mCurSelectedType;  }
        set { mCurSelectedType = value; }
    }

    //===========================================
    //  MonoBehaviour
    //===========================================
    public override void Init(UnitMgrFacade facade, RtsGameContextMain parent) {
        base.Init(facade, parent);
        // Only units created after Init reach OnUnitCreated.
        mUnitMgrFacade.OnUnitCreated += OnUnitCreated;
    }

    //===========================================
    //  RtsGameContext
    //===========================================
    public override void InputProcessGame(InputContext<RTSInputContext> inputContext){
        switch(inputContext.curContext){
            case RTSInputContext.SELECT:{
                if (mCurSelectedType != UNITS.NONE) {
                    Vector2 scrnPos = inputContext.scrnPosCur;
                    Vector3 targetPos = ScrnToWorldPt(scrnPos, mLayerTerrain);
                    mTargetPosCur = targetPos;
                    mScrnPosCur = scrnPos;
                }
            }break;
        }
    }

    public override void InputProcessUI(InputContext<RTSInputContext> inputContext){
    }

    //===========================
    //  FUNC
    //===========================
    void OnUnitCreated(UnitBase unitCreated) {
        // Units of any other faction are left untouched.
        if (unitCreated.faction != FACTION.OFFENSE) return;
        unitCreated.ExtensionAdd<UnitExtBehaviourAtk>();

        UnitAtk(unitCreated, mTargetPosCur, mScrnPosCur);
    }

    void UnitAtk(UnitBase unit, Vector3 targetPos, Vector2 scrnPos) {
        // The two layer masks are OR-ed, so an object on either layer counts.
        AbstractRTSObject hit = mUnitMgrFacade.RTSObjectGet(scrnPos, mUnitMgrFacade.layerDef | mUnitMgrFacade.layerBuilding);
        if (hit != null) {
            print("SEELCTED:" + hit.name);
            unit.TargetSeek(hit);
            
            mTargetCursorObj.BoundSet(hit.collider);
        } else {
            unit.MoveTo(targetPos);

            mTargetCursorGround.AnimInOutPosSet(targetPos);
        }
    }

    void OnDrawGizmos() {
        // Draws the last recorded target point in the editor as a sphere of radius 10.
        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(mTargetPosCur, 10.0f);
    }
}
