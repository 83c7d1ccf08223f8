/*
 * Plane that flies to a destination raised by mOffsetYGround and circles it rather than stopping.
 * SteerMoveEval picks one mode each update: straight ahead while the ON_PICKING message has set
 * mSteerForward, seek until the destination falls behind within 300 units (mPassedDest), then
 * loiter by adding a sideways pull to the seek. Each mode first adds neighbour avoidance and ends
 * with OrientationUpdate, which banks the model into the turn. New move or seek orders clear
 * mPassedDest, so the approach starts over.
 */
using UnityEngine;

public class UnitAirPlaneLoiter : UnitAir {
    [SerializeField]
    private Transform mModel;
    [SerializeField]
    private ParticleSystem mParticleOnDestroyed;
    [SerializeField]
    private ParticleSystem mParticleSmoke;
    private float mCurRoll;
    private bool mPassedDest;
    private bool mSteerForward;
    protected Vector3 mCurDest;

    private AbstractRTSObject mTargetSeek;
    [SerializeField]
    private float mLateralWeight = 0.5f;

    protected override void Start() {
        base.Start();
    }

    /// <summary>
    /// The base is not called, so nothing from the attribute record is applied here.
    /// </summary>
    protected override void OnUnitAttrInit(CfgUnitInfo.Attr attr) {
    }

    protected override void OnMoveTo(Vector3 targetDestGround) {
        mCurDest = targetDestGround;
        mCurDest.y += mOffsetYGround;
        mPassedDest = false;
        mTargetSeek = null;
    }

    protected override void OnTargetSeek(AbstractRTSObject target) {
        base.OnTargetSeek(target);
        mTargetSeek = target;
        mPassedDest = false;
        // Taken once when the order is given; the destination does not follow a moving target.
        mCurDest = mTargetSeek.position;
        mCurDest.y += mOffsetYGround;
    }

    public override object ProcessMsg(RTS_ENTITY_MSG msg, params object[] param) {
        object result = base.ProcessMsg(msg, param);
        switch(msg) {
            case RTS_ENTITY_MSG.ON_PICKING: {
                 mSteerForward = (bool)param[0];
                 break;
             }
        }
        return result;
    }

    private void SteerMove(Vector3 dest) {
        SteerAvoidance(0.3f, 0.2f);
        Vector3 forward = mAgentSteer.forward;
        forward.y = 0;
        Vector3 dirToTarg = dest - position;
        dirToTarg.Normalize();
        dirToTarg.y = 0;
        float dot = Vector3.Dot(forward, dirToTarg);
        // A negative dot means the destination is behind; within 300 horizontal units that counts
        // as flown over, and loitering starts. Either way a left force turns the plane back.
        if(dot < 0) {
            if(!mPassedDest && WithinDestRange(dest, 300)) {
                mPassedDest = true;
            }
            Vector3 sleft = mTransform.TransformDirection(Vector3.left) * mSteerForceMax;
            mAgentSteer.ApplyForce(sleft, mSteerForceMax);
        }
        else {
            mPassedDest = false;
            Vector3 seekCon = mAgentSteer.SteerSeekConstant(dest) * mSteerForceMax;
            mAgentSteer.ApplyForce(seekCon, mSteerForceMax);
        }
        OrientationUpdate();
    }

    private void SteerLoiter(Vector3 dest) {
        SteerAvoidance(0.3f, 0.2f);
        Vector3 forward = mAgentSteer.forward;
        forward.y = 0;
        Vector3 dirToTarg = mCurDest - position;
        // Sideways pull from the util's perpendicular component, scaled by mLateralWeight (0.5
        // gives half of mSteerForceMax), added before the constant seek.
        Vector3 sperp = Activate.Unity.Util.Vector.VectorPerpendicularComponent(
            agentSteer.forward,
            dirToTarg.normalized).normalized;
        Debug.DrawRay(position, dirToTarg, Color.cyan);
        Debug.DrawRay(position, sperp * 1000, Color.blue);
        mAgentSteer.ApplyForce(sperp * mSteerForceMax * mLateralWeight, mSteerForceMax);
        Vector3 seekCon = mAgentSteer.SteerSeekConstant(dest) * mSteerForceMax;
        mAgentSteer.ApplyForce(seekCon, mSteerForceMax);
        OrientationUpdate();
    }

    private void SteerForward() {
        SteerAvoidance(0.3f, 0.2f);
        Vector3 forward = mAgentSteer.forward;
        forward.y = 0;
        // Unlike the other modes there is no seek, only a forward push at mLateralWeight of the
        // max force.
        Vector3 steerFwd = forward * mSteerForceMax * mLateralWeight;
        mAgentSteer.ApplyForce(steerFwd, mSteerForceMax);
        OrientationUpdate();
    }

    protected void SteerAvoidance(float avoidNeighboursT = 0.1f, float multiplier = 0.75f) {
        Vector3 avoid = mAgentSteer.SteerToAvoidNeighbors(avoidNeighboursT, mUnitAll, mSteerForceMax * multiplier);
        // Avoidance may only push up, never down, so dodging neighbours cannot drive a plane
        // toward the ground.
        if(avoid.y < 0) {
            avoid.y = -avoid.y;
        }
        mAgentSteer.ApplyForce(avoid, mSteerForceMax);
        Debug.DrawRay(mTransform.position, avoid.normalized * 300, Color.green);
        avoid = mAgentSteer.FlockSeperate(mUnitAll, 1.5f, mSteerForceMax * multiplier);
        if(avoid.y < 0) {
            avoid.y = -avoid.y;
        }
        mAgentSteer.ApplyForce(avoid, mSteerForceMax);
        Debug.DrawRay(mTransform.position, avoid.normalized * 100, Color.blue);
    }

    protected override DMG_RATING DamageRatingGet(UNIT_CATEGORY unitCat) {
        return DMG_RATING.GOOD;
    }

    protected override void OnDestMoveUpdate() {
        base.OnDestMoveUpdate();
        SteerMoveEval();
    }

    protected override void OnTargetSeekUpdate() {
        SteerMoveEval();
        // Within 300 horizontal units of the target it calls SeekHold; the hold update keeps
        // steering the same way.
        if(WithinDestRange(mTargetSeek.position, 300)) {
            SeekHold();
        }
        GroundOffsetUpdate();
    }

    protected override void OnTargetSeekHoldUpdate() {
        SteerMoveEval();
        GroundOffsetUpdate();
    }

    private void SteerMoveEval() {
        if(mSteerForward) {
            SteerForward();
        }
        else if(!mPassedDest) {
            SteerMove(mCurDest);
        }
        else {
            SteerLoiter(mCurDest);
        }
    }

    protected override void OnDeathEnter() {
        Quaternion quat = Quaternion.Euler(270, 0, 0);
        ParticleSystem pss = Instantiate(
            mParticleOnDestroyed,
            transform.position,
            quat);
        ParticleSystem psSmoke = Instantiate(
            mParticleSmoke,
            transform.position,
            quat);
        // Both effects share one rotation; the smoke lives for its duration plus its start
        // lifetime, so its last particles can finish.
        Destroy(pss.gameObject, pss.duration);
        Destroy(psSmoke.gameObject, psSmoke.duration + psSmoke.startLifetime);
        base.OnDeathEnter();
    }

    private void OrientationUpdate() {
        mOrientationSetup.lookDir = mAgentSteer.forward;
        Vector3 right = mTransform.TransformDirection(Vector3.right);
        float dot = Vector3.Dot(right, mAgentSteer.velocity.normalized);
        // Roll eases toward -45 times how far the velocity points to the body's right: fully right
        // (dot 1) gives -45, straight ahead gives 0.
        mCurRoll = Mathf.Lerp(mCurRoll, -dot * 45, Time.deltaTime * 10);
        mModel.localRotation = Quaternion.Euler(new Vector3(0, 0, mCurRoll));
    }
}
