using UnityEngine;

[RequireComponent(typeof(OrientationSetup))]
public abstract class UnitSteerAir : UnitBase {
    [SerializeField]
    protected float mOffsetYGround = 250;
    protected OrientationSetup mOrientationSetup;

    protected float mGrounOffsetRatioCur;

    public float offsetYGround {
        get {
            return mOffsetYGround;
        }
        set {
            mOffsetYGround = value;
        }
    }

    protected override void Awake() {
        base.Awake();
        mOrientationSetup = GetComponent<OrientationSetup>();
    }

    public override object ProcessMsg(RTS_ENTITY_MSG msg, params object[] param) {
        object result = base.ProcessMsg(msg, param);
        switch(msg) {
            case RTS_ENTITY_MSG.POSITION_GROUND_GET: {
                    return groundPos;
                }
        }
        return result;
    }

    public override void RotationSet(Quaternion rot) {
        base.RotationSet(rot);
        mOrientationSetup.RotationApply();
    }

    public override void RotationUpdate(float rotUpd) {
        base.RotationUpdate(rotUpd);
        mOrientationSetup.RotationApply();
    }

    /// <summary>
    /// Applies offset range to raise/lower unit
    /// </summary>
    /// <param name="lerpSpd"></param>
    public void GroundOffsetUpdate(float lerpSpd = 0.25f) {
        // Zero offset means the unit flies at ground level; the ratio is pinned to 1 to avoid
        // dividing by zero.
        if(mOffsetYGround == 0) {
            mGrounOffsetRatioCur = 1;
            return;
        }
        Vector3 pos = mTransform.position;
        float goalY = groundPos.y + mOffsetYGround;
        // Eases the height toward ground plus offset instead of snapping. lerpSpd 0.25 at 60 fps
        // closes about 0.4% of the gap per frame.
        pos.y = Mathf.Lerp(
            pos.y,
            goalY,
            Time.deltaTime * lerpSpd);
        // Fraction of the wanted height reached: 0 at ground, 1 at the full offset.
        mGrounOffsetRatioCur = (pos.y - groundPos.y) / mOffsetYGround;
        mTransform.position = pos;
    }

    protected override void OnDestMoveEnter() {
        base.OnDestMoveEnter();
        mTargetRangeChk.targetLock = null;
    }

    protected override void OnDestMoveUpdate() {
        base.OnDestMoveUpdate();
        GroundOffsetUpdate();
    }

    protected override void OnTargetSeekUpdate() {
        base.OnTargetSeekUpdate();
        GroundOffsetUpdate();
    }

    protected override void OnTargetSeekHoldUpdate() {
        base.OnTargetSeekHoldUpdate();
        // A force against the velocity brakes the unit while it holds on a target.
        mAgentSteer.ApplyForce(-mAgentSteer.velocity, mSteerForceMax);
        GroundOffsetUpdate();
    }
}
