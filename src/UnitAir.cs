using UnityEngine;

[RequireComponent(typeof(OrientationSetup))]
public abstract class UnitAir : UnitBase {
    [SerializeField]
    protected float mOffsetYGround = 250;
    protected OrientationSetup mOrientationSetup;

    protected float mGrounOffsetRatioCur;

    /// <summary>
    /// Layers the ground height is read from, straight below the unit. Where the ray finds
    /// nothing (open water, for example) the last height given by ShadowGroundYSet is kept.
    /// </summary>
    [SerializeField]
    protected LayerMask mLayerGround = 0;
    /// <summary>
    /// Optional shadow kept on the ground under the unit.
    /// </summary>
    [SerializeField]
    protected Transform mShadow;
    protected float mGroundY;

    public float offsetYGround {
        get {
            return mOffsetYGround;
        }
        set {
            mOffsetYGround = value;
        }
    }

    /// <summary>
    /// The point on the ground straight below the unit.
    /// </summary>
    public override Vector3 groundPos {
        get {
            Vector3 pos = position;
            pos.y = mGroundY;
            return pos;
        }
    }

    protected override void Awake() {
        base.Awake();
        mOrientationSetup = GetComponent<OrientationSetup>();
    }

    protected virtual void Start() {
        GroundEval();
    }

    protected virtual void LateUpdate() {
        GroundEval();
        if(mShadow != null) {
            mShadow.position = groundPos;
        }
    }

    /// <summary>
    /// Sets the ground height under the unit, for surfaces that move (the water's waves); the
    /// shadow follows at once.
    /// </summary>
    public void ShadowGroundYSet(float y) {
        mGroundY = y;
        if(mShadow != null) {
            Vector3 pos = mShadow.position;
            pos.y = y;
            mShadow.position = pos;
        }
    }

    /// <summary>
    /// Horizontal distance only, so a unit flying at its height is within range of a point on the
    /// ground below it.
    /// </summary>
    public bool WithinDestRange(Vector3 dest, float range) {
        Vector3 pos = position;
        dest.y = pos.y;
        return (dest - pos).sqrMagnitude <= range * range;
    }

    private void GroundEval() {
        RaycastHit hit;
        if(Physics.Raycast(position, Vector3.down, out hit, Mathf.Infinity, (int)mLayerGround)) {
            mGroundY = hit.point.y;
        }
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
