/*
 * Moves the selected unit in response to messages from the parent hub. It remembers the last
 * selected UnitBase. A click on another object makes that unit seek it, while a terrain click
 * inside the area bound makes it move there. Each case shows its own target cursor.
 */
using UnityEngine;

public class RtsGameContextMoveTo : RtsGameContext {
    public RtsGameContextMoveTo() {}

    [SerializeField] TargetCursorBound mTargetCursorObj;
    [SerializeField] TargetCursor mTargetCursorGround;
    [SerializeField] Bounds mAreaBound;

    UnitBase mCurSelectedUnit;

    /// <summary>
    /// Affects only object clicks; terrain moves ignore it.
    /// </summary>
    bool mSeekEnabled = true;

    public bool seekEnabled { set { mSeekEnabled = value; } }

    //===========================================
    //  RtsGameContext
    //===========================================
    public override void InputProcessGame(InputContext<RTSInputContext> inputContext){
    }

    public override void InputProcessUI(InputContext<RTSInputContext> inputContext){
    }

    public void AreaExtentsSet(Vector3 extents) {
        // Shrinks x and z to 90% and keeps y; for example, extents (1000,50,1000) become
        // (900,50,900) around the same centre.
        float scaleScrn = 0.9f;
        mAreaBound.extents = new Vector3(extents.x * scaleScrn, extents.y, extents.z * scaleScrn);
    }

    //===========================================
    //  IEntity
    //===========================================
    public override object ProcessMsg(RtsGameContextMain.MSG msg, params object[] param){
        // The base result is returned unchanged; this context only reacts to messages.
        object nRes = base.ProcessMsg(msg, param);

        switch(msg){
            case RtsGameContextMain.MSG.ON_RTS_OBJ_SELECTED:{
                UnitBase selected = param[0] as UnitBase;
                // Selections that are not a UnitBase leave the previous unit selected, and no
                // deselect case clears it.
                if (selected != null) {
                    mCurSelectedUnit = selected;
                }
            }break;
            case RtsGameContextMain.MSG.ON_RTS_OBJ_CLICKED:{
                if (mSeekEnabled && mCurSelectedUnit != null) {
                    AbstractRTSObject clicked = param[0] as AbstractRTSObject;
                    // Clicking the selected unit itself does nothing.
                    if (mCurSelectedUnit != clicked) {
                        Vector3 targetPos = clicked.position;
                        mCurSelectedUnit.TargetSeek(clicked);
                        
                        mTargetCursorObj.BoundSet(clicked.collider);
                        mTargetCursorObj.AnimInOutPosSet(targetPos);
                    }
                }
            }break;
            case RtsGameContextMain.MSG.ON_TERRAIN_CLICKED:{
                if (mCurSelectedUnit != null) {
                    Vector3 targetPos = (Vector3)param[0];
                    // Points outside the bound are ignored and no cursor is shown.
                    if (mAreaBound.Contains(targetPos)) {
                        mCurSelectedUnit.MoveTo(targetPos);

                        mTargetCursorGround.AnimInOutPosSet(targetPos);
                    }
                }
            }break;
        }
        return nRes;
    }
}
