/*
 * Bomber whose primary shooter fires at ground points and whose missile shooter takes only air
 * targets. Start spaces the primary batch over one crossing of the attack range, and gives the
 * missile checker the same target layers with an air-only filter. Each TargetEval gives the
 * primary an aim point only while the plane is within horizontal range of it. mNoTarget decides
 * whether that aim is zeroed; it is set when no target is found and cleared by a move order or a
 * non-null seek.
 */
using Activate.Unity.Util;
using UnityEngine;

/// <summary>
/// For hitting target on ground
/// </summary>
public class UnitAirPlaneBomber : UnitAirPlane{
    //Secondary weapon is a missile against air targets
    [SerializeField]
    private Shooter mShooterMissle;
    [SerializeField]
    private TargetRangeChk mTargetRangeChkMissle;

    private bool mNoTarget;

    protected override void Start() {
        base.Start();
        // Seconds needed to fly across the attack range at top speed. Example: range 600 at speed
        // 200 gives 3 seconds.
        float rangeCrossDur = mTargetRangeChk.range / mAgentSteer.speedMax;
        // A batch of N shots has N-1 gaps, so with the 3 second crossing and 4 shots per batch the
        // rate is 1 second, and the first and last shots span the range.
        float rate = rangeCrossDur / (mShooter.shotPerBatch - 1);
        mShooter.shootRate = rate;

        mTargetRangeChkMissle.layerTarget = mTargetRangeChk.layerTarget;
        mShooterMissle.layerTarget = mTargetRangeChk.layerTarget;
        mTargetRangeChkMissle.OnTargetEval = OnTargetRangeChkEvalMissle;
    }

    protected override void OnUnitAttrInit(CfgUnitInfo.Attr attr) {
        base.OnUnitAttrInit(attr);
        // The missile uses the same per-shot damage as the primary weapon.
        mShooterMissle.damage = attr.mDmgPerShot;
    }

    protected override void TargetEval() {
        mShooterMissle.target = mTargetRangeChkMissle.targetCurInRange;
        // Once no target is left, a zero target position is given to the shooter rather than the
        // last destination, until a new destination is ordered.
        if(mNoTarget) {
            mShooter.targetPos = Vector3.zero;
            return;
        }
        // Aims at the seek target when there is one, else at the ordered destination; altitude is
        // ignored by the range test.
        Vector3 targetPos = mTargetSeekCur == null ? mCurDest : mTargetSeekCur.position;
        if(WithinDestRange(targetPos, mTargetRangeChk.range)) {
            mShooter.targetPos = targetPos;
        }
        else {
            mShooter.targetPos = Vector3.zero;
        }
        Debug.DrawLine(position, targetPos);
    }

    protected override void OnMoveTo(Vector3 targetDest) {
        base.OnMoveTo(targetDest);
        mNoTarget = false;
    }

    protected override void OnTargetSeek(AbstractRTSObject target) {
        base.OnTargetSeek(target);
        if(mTargetSeekCur != null) {
            mNoTarget = false;
        }
    }

    protected override void OnNoTargetFound() {
        base.OnNoTargetFound();
        mNoTarget = true;
    }

    public override object ProcessMsg(RTS_ENTITY_MSG msg, params object[] param) {
        object result = base.ProcessMsg(msg, param);
        switch(msg) {
            case RTS_ENTITY_MSG.SHOOTER_INIT_SEC: {
                    mShooterMissle.poolProjectile = (PoolProjectileBase)param[0];
                    break;
                }
            case RTS_ENTITY_MSG.SHOOTER_ENABLE: {
                    mShooterMissle.enabled = (bool)param[0];
                    break;
                }
            case RTS_ENTITY_MSG.ON_FIND_NEW_TARGET_AFTER_PASS: {
                     // Replies true, so a new target is looked for, only once the plane is outside
                     // attack range of its destination.
                     return !WithinDestRange(mCurDest, mTargetRangeChk.range);
                }
        }
        return result;
    }

    protected override bool OnTargetRangeChkEval(GameObject curTarget) {
        // Air units are left to the missile checker.
        if(curTarget.tag == "UNIT_AIR") {
            return false;
        }
        return base.OnTargetRangeChkEval(curTarget);
    }

    private bool OnTargetRangeChkEvalMissle(GameObject target) {
        if(target.tag != "UNIT_AIR") {
            return false;
        }
        return true;
    }
}
