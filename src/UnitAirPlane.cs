using UnityEngine;

/// <summary>
/// Fixed-wing plane: it never stops, it flies at its destination (or the target it seeks), and
/// once past it banks round for another pass. Each pass turned within weapon range is reported to
/// the extensions with ON_TURNING_PASS, after TURNING_PASS_COUNT told them how many to make.
/// </summary>
public class UnitAirPlane : UnitAir {
	[SerializeField]
	protected Shooter mShooter;
	/// <summary>
	/// Passes over a destination before the attack extension looks for a new target; 0 lets it
	/// look on arrival.
	/// </summary>
	[SerializeField]
	protected int mTurningPasses = 2;

	protected AbstractRTSObject mTargetSeekCur;
	protected Vector3 mCurDest;
	private bool mTurning;

	protected override void Awake() {
		base.Awake();
		if(mShooter == null) {
			mShooter = GetComponentInChildren<Shooter>();
		}
	}

	protected override void Start() {
		base.Start();
		mShooter.layerTarget = mTargetRangeChk.layerTarget;
		// Extensions are added right after creation, before Start, so they all get the count.
		ProcessMsg(RTS_ENTITY_MSG.TURNING_PASS_COUNT, mTurningPasses);
	}

	protected override void Update() {
		base.Update();
		TargetEval();
	}

	protected override void OnUnitAttrInit(CfgUnitInfo.Attr attr) {
		mShooter.damage = attr.mDmgPerShot;
		mShooter.shootRate = attr.mRateOfFire;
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
		}
		return result;
	}

	/// <summary>
	/// Aims the main weapon each frame; by default at whatever is in range.
	/// </summary>
	protected virtual void TargetEval() {
		mShooter.target = mTargetRangeChk.targetCurInRange;
	}

	/// <summary>
	/// Called when the target sought is destroyed; the plane keeps circling where it was.
	/// </summary>
	protected virtual void OnNoTargetFound() {}

	protected override void OnMoveTo(Vector3 targetDest) {
		TargetSeekCurSet(null);
		mCurDest = targetDest;
		mTurning = false;
	}

	protected override void OnTargetSeek(AbstractRTSObject target) {
		base.OnTargetSeek(target);
		TargetSeekCurSet(target);
		if(target != null) {
			mCurDest = target.position;
		}
		mTurning = false;
	}

	private void TargetSeekCurSet(AbstractRTSObject target) {
		if(mTargetSeekCur != null) {
			mTargetSeekCur.mOnDestroyPre -= OnTargetSeekDestroyed;
		}
		mTargetSeekCur = target;
		if(mTargetSeekCur != null) {
			mTargetSeekCur.mOnDestroyPre += OnTargetSeekDestroyed;
		}
	}

	/// <summary>
	/// Runs before the extensions' destroy handlers, which may then seek a new target.
	/// </summary>
	private void OnTargetSeekDestroyed(AbstractRTSObject target) {
		target.mOnDestroyPre -= OnTargetSeekDestroyed;
		if(target != mTargetSeekCur) {
			return;
		}
		mTargetSeekCur = null;
		OnNoTargetFound();
	}

	//---------------------------------------------------------------------
	// A plane cannot hold still, so every state keeps it flying.
	//---------------------------------------------------------------------
	protected override void OnIdleUpdate() {
		base.OnIdleUpdate();
		SteerFly(mCurDest);
		GroundOffsetUpdate();
	}

	protected override void OnDestMoveUpdate() {
		base.OnDestMoveUpdate();
		SteerFly(mCurDest);
	}

	protected override void OnTargetSeekUpdate() {
		if(mTargetSeekCur != null) {
			mCurDest = mTargetSeekCur.position;
		}
		SteerFly(mCurDest);
		GroundOffsetUpdate();
	}

	protected override void OnTargetSeekHoldUpdate() {
		SteerFly(mCurDest);
		GroundOffsetUpdate();
	}

	private void SteerFly(Vector3 dest) {
		Vector3 pos = position;
		dest.y = pos.y;
		Vector3 forward = mAgentSteer.forward;
		forward.y = 0;
		Vector3 dirToDest = dest - pos;
		dirToDest.y = 0;

		// Behind the plane: it has flown past, so it banks left to come round again.
		if(Vector3.Dot(forward, dirToDest) < 0) {
			if(!mTurning && WithinDestRange(dest, mTargetRangeChk.range)) {
				mTurning = true;
				ProcessMsg(RTS_ENTITY_MSG.ON_TURNING_PASS);
			}
			Vector3 sleft = mTransform.TransformDirection(Vector3.left) * mSteerForceMax;
			mAgentSteer.ApplyForce(sleft, mSteerForceMax);
		}
		else {
			mTurning = false;
			Vector3 seek = mAgentSteer.SteerSeekConstant(dest) * mSteerForceMax;
			mAgentSteer.ApplyForce(seek, mSteerForceMax);
		}
		mOrientationSetup.lookDir = mAgentSteer.forward;
	}
}
