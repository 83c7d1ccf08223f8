/*
 * Drives a unit along a steering path, and optionally hands it over to target seeking once the
 * target is close enough. OnMoveTo builds a SteerPath, gives it to the shared AgentSteer and lifts
 * every point by mOffsetYGround. The OnDestMove and OnTargetSeek update hooks then apply a
 * path-following force each frame. mSteerPathMove remembers only multi-point paths, so other code
 * can ask IS_PATH_TRAVEL_DONE about them. mSeekTarget, set by the PATH_TO_TARGET_SET message,
 * decides when travel turns into TargetSeek.
 */
using UnityEngine;

public class UnitExtMovePath : UnitBaseExt
{
	#region Const
	protected const float PATH_RADIUS 		= 50f;	// 50
	protected const float PATH_FUTURE_POS 	= 40f;	// 40
	#endregion

	#region Fields
	[SerializeField] protected float		mOffsetYGround;
	private AgentSteer 						mSteer;
	private SteerPath						mSteerPathMove;
	private AbstractRTSObject				mSeekTarget;
	#endregion
	#region MethodEventsCallbacks	//	execute in the execution order
	public override void Init(UnitBase unitBase)
	{
		base.Init(unitBase);
		mSteer 											= mUnit.agentSteer;
	}
	#endregion
	#region Methods
	#region SteerPathSet
	/// <summary>
	/// Builds the path, makes it the steer's current path, sets drag to 1 and then shifts its
	/// heights. The shift must come after mSteer.PathSet, because HeightOffestSet reads
	/// mSteer.steerPathCur, not the new path directly.
	/// </summary>
	private SteerPath PathSet(Vector3[] pts)
	{
		print("PPPP");
		SteerPath path 									= new SteerPath(pts);
		mSteer.PathSet(path);
		mSteer.drag										= 1F;

		HeightOffestSet();

		return path;
	}
	/// <summary>
	/// Fills a new array and assigns it, rather than editing points in place. For example, a point
	/// at y 10 with mOffsetYGround 5 ends at y 15.
	/// </summary>
	private void HeightOffestSet()
	{
		SteerPath steerPath								= mSteer.steerPathCur;
		if (steerPath == null) {
			return;
		}

		Vector3[] paths									= new Vector3[steerPath.paths.Length];

		for (int i = 0; i < steerPath.paths.Length; i++) {
			Vector3 pathPos								= steerPath.paths[i];
			pathPos.y 									= pathPos.y + mOffsetYGround;
			paths[i]									= pathPos;
		}
		steerPath.paths									= paths;
	}
	#endregion
	#region OverridesMethods
	public override void OnTargetSeek(AbstractRTSObject target)
	{
	}
	/// <summary>
	/// The result is not kept in mSteerPathMove, so after a single-point move IsPathMoveReached
	/// reports true straight away.
	/// </summary>
	public override void OnMoveTo(Vector3 targetDest)
	{
		PathSet(new Vector3[]{ mUnit.groundPos, targetDest });
	}
	public override void OnMoveTo(Vector3[] pathDest)
	{
		mSteerPathMove 									= PathSet(pathDest);
	}
	public override void OnStop()
	{
		print("SSSTOPP");
		mSteerPathMove									= null;
		mSeekTarget										= null;
		mUnit.rangeChk.targetLock						= null;
		mSteer.PathSet(null);
	}
	public override object OnProcessMsg(RTS_ENTITY_MSG msg, params object[] param)
	{
		switch (msg)
		{
		case RTS_ENTITY_MSG.PATH_TO_TARGET_SET:
		{
			// The target's transform is also handed to the range checker, so that OnDestMoveUpdate
			// can test isTargetLockedInRange.
			AbstractRTSObject target					= (AbstractRTSObject)param[0];
			mSeekTarget 								= target;
			mUnit.rangeChk.targetLock					= target.transform;
			break;
		}
		case RTS_ENTITY_MSG.IS_PATH_TRAVEL_DONE:
		{
			return IsPathMoveReached();
		}
		}
		return null;
	}
	/// <summary>
	/// Gives true unless the remembered multi-point path is still the steer's current path. In that
	/// case it needs 95% of the path travelled, so 0.94 gives false and 0.95 gives true.
	/// </summary>
	private bool IsPathMoveReached()
	{
		if (mSteerPathMove != null && mSteer.steerPathCur == mSteerPathMove) {
			return mSteer.PathTravelled01Get() >= 0.95F;
		}
		return true;
	}

	public override void OnIdleEnter()
	{
	}
	public override void OnIdleUpdate()
	{
	}
	public override void OnIdleExit()
	{
	}

	public override void		OnDestMoveEnter()
	{
	}
	public override void		OnDestMoveUpdate()
	{	
		if (mSeekTarget != null) {
			// Reaching range, or 95% of the path, clears the remembered path and switches to
			// seeking. The return skips this frame's steering.
			if (mUnit.rangeChk.isTargetLockedInRange || mSteer.PathTravelled01Get() >= 0.95F) {
				mSteerPathMove								= null;
				mUnit.TargetSeek(mSeekTarget);
				return;
			} else if (mSeekTarget.isHpDepleted) {
				mUnit.Stop();
			}
		}

		SteerFollowPath();

		if (mSteer.steerPathCur != null) {
			// The radius arguments are 4 and 3 times the steer radius. For a radius of 2 they are
			// 8 and 6.
			bool isStop									= mSteer.EvaluateStop<UnitBase>(mSteer.steerPathCur.lastPt, mSteer.radius * 4F, 0.1F, mUnit.unitGroup, mSteer.radius * 3F);
			if (isStop) {
				mUnit.Stop();
			}
		}
	}
	public override void		OnDestMoveExit()
	{
	}

	public override void 		OnTargetSeekEnter()
	{
	}
	public override void 		OnTargetSeekUpdate()
	{
		SteerFollowPath();

		// Stops when the target is gone or its hit points are depleted.
		if ((mSeekTarget != null && mSeekTarget.isHpDepleted) || mSeekTarget == null) {
			mUnit.Stop();
		}
	}
	public override void 		OnTargetSeekExit()
	{
	}

	public override void 		OnTargetSeekHoldEnter()
	{
	}
	public override void 		OnTargetSeekHoldUpdate()
	{
	}
	public override void 		OnTargetSeekHoldExit()
	{
	}

	public override void 		OnDeathEnter()
	{
	}
	public override void 		OnDeathUpdate()
	{
	}
	public override void 		OnDeathExit()
	{
	}

	/// <summary>
	/// The force is capped by the unit's steerForceMax both when computed and when applied.
	/// </summary>
	private Vector3				SteerFollowPath()
	{
		Vector3 steeringForce							= mSteer.SteerFollowPathArriveDecelerate(PATH_FUTURE_POS, PATH_RADIUS, mUnit.steerForceMax);
		mSteer.ApplyForce(steeringForce, mUnit.steerForceMax);
		return steeringForce;
	}
	#endregion
	#endregion
}
