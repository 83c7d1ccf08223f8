/*
 * Shows a drawn path line for the unit through the required ClickDrawPath. Move orders show the
 * line and reset its progress. Each LateUpdate eases the shown progress toward the steering
 * agent's path progress and hides the line past 95% or once the locked target is in range. Seek
 * and stop orders hide the line, and messages let other code fetch the path or toggle the line.
 */
using UnityEngine;

[RequireComponent(typeof(ClickDrawPath))]
public class UnitExtDrawPath : UnitBaseExt {
    private ClickDrawPath mLinePath;

    public ClickDrawPath linePath {
        get {
            print("GET");
            return mLinePath;
        }
    }

    public override void Init(UnitBase unitBase) {
        base.Init(unitBase);
        // Init must run before any order or message, since the handlers use mLinePath with no null
        // check; only LateUpdate waits for it.
        mLinePath = GetComponent<ClickDrawPath>();
    }

    float mPathProgress01;
    protected SteerPath mSteerPathDrawn;

    public override void OnMoveTo(Vector3[] pathDest) {
        PathDrawnSet(pathDest);
    }

    public override void OnMoveTo(Vector3 targetDest) {
        // A single-point order is drawn as a two-point path from the ground below the unit to the
        // destination.
        PathDrawnSet(new Vector3[] { mUnit.groundPos, targetDest });
    }

    public override void OnStop() {
        LineShow(false);
    }

    public override void OnTargetSeek(AbstractRTSObject target) {
        mLinePath.showLine = false;
    }

    private void LateUpdate() {
        if(mLinePath == null) {
            return;
        }
        AgentSteer steer = mUnit.agentSteer;
        if(mUnit.rangeChk.isTargetLockedInRange) {
            mLinePath.showLine = false;
        }
        float prog = steer.PathTravelled01Get();
        mPathProgress01 = Mathf.Lerp(
            mPathProgress01,
            prog,
            Time.deltaTime * 5);
        mLinePath.pathProgress01 = mPathProgress01;

        if(mLinePath.showLine) {
            if(mPathProgress01 >= .95f) {
                mLinePath.showLine = false;
            }
        }
    }

    public override object OnProcessMsg(RTS_ENTITY_MSG msg, params object[] param) {
        print("EXT:" + msg + " PATH:" + mLinePath);
        switch(msg) {
            case RTS_ENTITY_MSG.CLICK_DRAW_PATH_GET: {
                    return mLinePath;
                }
            case RTS_ENTITY_MSG.LINE_PATH_SHOW: {
                    mLinePath.showLine = (bool)param[0];
                    break;
                }
        }
        return null;
    }

    private void PathDrawnSet(Vector3[] pts) {
        // LineShow also zeroes the progress; the line's own progress is then reset to match.
        LineShow(true);
        mPathProgress01 = 0;
        mLinePath.pathProgress01 = mPathProgress01;
    }

    private void LineShow(bool show) {
        mLinePath.showLine = show;
        if(show) {
            mPathProgress01 = 0;
        }
    }

    public override void OnDeathEnter() {
    }

    public override void OnDeathUpdate() {
    }

    public override void OnDeathExit() {
    }

    public override void OnDestMoveEnter() {
    }

    public override void OnDestMoveUpdate() {
    }

    public override void OnDestMoveExit() {
    }

    public override void OnIdleEnter() {
    }

    public override void OnIdleUpdate() {
    }

    public override void OnIdleExit() {
    }

    public override void OnTargetSeekEnter() {
    }

    public override void OnTargetSeekUpdate() {
    }

    public override void OnTargetSeekExit() {
    }

    public override void OnTargetSeekHoldEnter () {
	}

    public override void OnTargetSeekHoldExit() {
    }

    public override void OnTargetSeekHoldUpdate() {
    }
}
