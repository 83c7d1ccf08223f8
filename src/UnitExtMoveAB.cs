/*
 * Moves a unit from A to B with arrive-and-decelerate steering on the horizontal plane. A move
 * order stores a destination raised by mOffsetYGround, and a seek order makes the unit chase the
 * target's current position each update. When the agent decides to stop near the destination,
 * taking its group and three radii into account, the unit is stopped. If it was seeking, it is
 * then put on hold, where steering goes on only if mSteerWhileOnHold is set.
 */
using Activate.Unity.Util;
using UnityEngine;

public class UnitExtMoveAB : UnitBaseExt {
    [SerializeField]
    protected float mOffsetYGround;
    private Vector3 mCurDest;
    private AgentSteer mSteer;
    private AbstractRTSObject mTargetSeekCur;
    [SerializeField]
    private bool mSteerWhileOnHold;

    private Vector3 mDebugDest;
    private float mRadius;

    public override void Init(UnitBase unitBase) {
        base.Init(unitBase);
        // Init must run first, since every steering call goes through the agent cached here.
        mSteer = mUnit.agentSteer;
    }

    public override void OnMoveTo(Vector3[] pathDest) {
    }

    public override void OnMoveTo(Vector3 targetDest) {
        mCurDest = targetDest;
        mCurDest.y += mOffsetYGround;
        mTargetSeekCur = null;
    }

    public override void OnStop() {
        mCurDest = Vector3.zero;
    }

    public override void OnTargetSeek(AbstractRTSObject target) {
        mTargetSeekCur = target;
    }

    public override void OnIdleEnter() {
    }

    public override void OnIdleUpdate() {
    }

    public override void OnIdleExit() {
    }

    public override void OnDestMoveEnter() {
    }

    public override void OnDestMoveUpdate() {
        SteerMoveTo(mCurDest);
    }

    public override void OnDestMoveExit() {
    }

    public override void OnTargetSeekEnter() {
        
    }

    public override void OnTargetSeekUpdate() {
        if(mTargetSeekCur == null) {
            // With no target to chase, the unit is stopped.
            mUnit.Stop();
            return;
        }
        Vector3 targVec = mTargetSeekCur.position;
        targVec.y += mOffsetYGround;
        SteerMoveTo(targVec);
        Debug.DrawLine(mUnit.position, targVec, Color.red);
    }

    public override void OnTargetSeekExit() {
    }

    public override void OnTargetSeekHoldEnter() {
    }

    public override void OnTargetSeekHoldUpdate() {
        if(mSteerWhileOnHold) {
            // Held at the unit's own height, so the chase stays level.
            Vector3 targVec = mTargetSeekCur.position;
            targVec.y = mUnit.position.y;
            SteerMoveTo(targVec);
        }
    }

    public override void OnTargetSeekHoldExit() {
    }

    public override void OnDeathEnter() {
    }

    public override void OnDeathExit() {
    }

    public override void OnDeathUpdate() {
    }

    private void SteerMoveTo(Vector3 dest) {
        Vector3 steer = mSteer.SteerArriveDecelerate(dest, mUnit.steerForceMax);
        // Only horizontal force is applied, and the destination is flattened to the unit's height
        // before the stop test, so height differences do not block stopping.
        steer.y = 0;
        mSteer.ApplyForce(steer, mUnit.steerForceMax);
        dest.y = mUnit.position.y;
        float radiusStop = mSteer.radius;
        bool stopSteer = mSteer.EvaluateStop<UnitBase>(
            dest, 
            radiusStop, 
            0.1f, 
            mUnit.unitGroup, mSteer.radius * 3);

        if(stopSteer) {
            mUnit.Stop();
            if(mTargetSeekCur != null) {
                mUnit.SeekHold();
            }
        }
        // Kept only for the wire sphere drawn in the editor.
        mDebugDest = dest;
        mRadius = radiusStop;
    }

    private void OnDrawGizmos() {
        Gizmos.DrawWireSphere(mDebugDest, mRadius);
    }
}
