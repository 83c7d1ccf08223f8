/*
 * Attack helicopter with one child Shooter. Awake routes the shooter's projectile hits into a
 * DamageEvaluator that asks this unit's DamageRatingGet. Start copies the target layers and sets
 * the steering force to half the top speed. Each frame the shooter takes the range checker's
 * in-range target, and after the base LateUpdate the orientation looks at that target.
 */
using Activate.Unity.Util;
using UnityEngine;

[SelectionBase]
public class UnitApache : UnitAirChopper {
    Shooter mShooter;
    DamageEvaluator mDmgEval = new DamageEvaluator();
    IEntity<RTS_ENTITY_MSG> mUnitMgrFacade;

    protected override void Awake() {
        base.Awake();
        mShooter = GetComponentInChildren<Shooter>();
        mShooter.mOnProjectileHit += mDmgEval.OnProjectileHit;
        mDmgEval.OnDamageRatingGet += DamageRatingGet;
    }

    protected override void OnUnitAttrInit(CfgUnitInfo.Attr attr) {
        mShooter.shootRate = attr.mRateOfFire;
        mShooter.damage = attr.mDmgPerShot;
    }

    protected override void Start() {
        base.Start();
        mShooter.layerTarget = mTargetRangeChk.layerTarget;
        // Example: a top speed of 200 gives a max steering force of 100.
        mSteerForceMax = .5f * mAgentSteer.speedMax;
    }

    protected override void Update() {
        base.Update();
        mShooter.target = mTargetRangeChk.targetCurInRange;
    }

    protected override void LateUpdate() {
        base.LateUpdate();
        mOrientationSetup.lookTarget = mShooter.target;
    }

    public override object ProcessMsg(RTS_ENTITY_MSG msg, params object[] param) {
        object result = base.ProcessMsg(msg, param);
        switch(msg) {
            case RTS_ENTITY_MSG.SHOOTER_INIT_PRI: {
                    mShooter.poolProjectile = (PoolProjectileBase)param[0];
                    break;
                }
            case RTS_ENTITY_MSG.SHOOTER_ENABLE: {
                    mShooter.enabled = (bool)param[0];
                    break;
                }
            case RTS_ENTITY_MSG.UNIT_FACADE_SET: {
                    mUnitMgrFacade = (IEntity<RTS_ENTITY_MSG>)param[0];
                    break;
                }
        }
        return result;
    }

    protected override bool OnTargetRangeChkEval(GameObject curTarget) {
        // Maps the candidate GameObject to its RTS object through the facade stored by
        // UNIT_FACADE_SET, so that message must arrive before targets are checked.
        AbstractRTSObject rtsObj = (AbstractRTSObject)
            mUnitMgrFacade.ProcessMsg(RTS_ENTITY_MSG.GAMEOBJ_TO_RTSOBJ_MAP, curTarget);
        UnitAirPlane planeTarg = rtsObj as UnitAirPlane;
        // Planes are refused, so the helicopter engages only non-plane targets that the base check
        // also accepts.
        if(planeTarg != null) {
            return false;
        }
        return base.OnTargetRangeChkEval(curTarget);
    }
}
