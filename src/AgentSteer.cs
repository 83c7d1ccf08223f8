/*
 * Gives a steering agent: callers get steering vectors from the Steer* and Flock* methods and pass
 * them to ApplyForce. FixedUpdate turns the summed acceleration into a speed-capped velocity and
 * moves either the Rigidbody or the Transform. It then clears the acceleration, so forces must be
 * applied again every physics step. The velocity, forward and side vectors it derives are what the
 * prediction and avoidance methods read, on this agent and on others. A stop flag, cleared by most
 * steering calls and set by EvaluateStop or arrival, lets neighbour queries skip idle agents. Path
 * following advances a segment index on a SteerPath, which LateUpdate turns into 0..1 progress.
 */
using Activate.Unity.Util;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Implements IHasAgentSteer by returning itself, so containers of this type or of other
/// implementers can be iterated the same way.
/// </summary>
public class AgentSteer : MonoBehaviour, IHasAgentSteer {

	[SerializeField] float mSpdMax = 2f;
	[SerializeField] float mMass = 1f;
	[SerializeField] float mRadius = 5f;
	/// <summary>
	/// Damping fraction per second, used only on fixed steps where no force was applied.
	/// </summary>
	[SerializeField] float mDrag;
	[SerializeField] bool mDebugAgent;
	[SerializeField] bool mDebugWander;

	Transform mTransform;
	Rigidbody mRigidbody;

	Vector3 mVelCur = Vector3.zero;
	Vector3 mAcceleration = Vector3.zero;

	float mSpdCur;
	Vector3 mForwardCur = Vector3.zero;
	Vector3 mLeftCur = Vector3.zero;

	/// <summary>
	/// Starts at 10 so the first SteerWander call picks a new wander target at once whenever
	/// changeDur is below 10.
	/// </summary>
	float mWanderElapsedTime = 10f;
	Vector3 mWanderSteerCur = Vector3.zero;

	bool mStop;
	/// <summary>
	/// mElapsedTime, mAvgVelocity and mCount hold one sampling window for EvaluateStop: summed
	/// per-frame velocities and their count.
	/// </summary>
	float mElapsedTime;
	Vector3 mAvgVelocity = Vector3.zero;
	int mCount;
	Vector3 mPrevPos = Vector3.zero;
	/// <summary>
	/// Last destination passed to EvaluateStop; a different destination clears the stop flag.
	/// </summary>
	Vector3 mPrevDest = Vector3.zero;

	public bool mDebugUnalignedAvoidance;
	/// <summary>
	/// Side outputs of ComputeNearestApproachPositions, copied out by FindCollisionThreat and drawn
	/// by DebugAvoidance.
	/// </summary>
	Vector3 mHisPositionAtNearestApproach = new Vector3();
	Vector3 mOurPositionAtNearestApproach = new Vector3();

	public bool mDebugContainment;
	public bool mDebugPath;
	SteerPath mCurPath;
	/// <summary>
	/// Index into mCurPath.paths of the start point of the segment being followed.
	/// </summary>
	int mCurPathIdx;
	Color mPathColorDebug = Color.green;
	bool mLoop;
	float mPathProgress01;

	public float radius { get { return mRadius; } }
	public float mass {get{return mMass;} set{mMass = value;}}
	/// <summary>
	/// The setter clamps the assigned velocity to mSpdMax, as FixedUpdate does.
	/// </summary>
	public Vector3 velocity { get { return mVelCur; } set { mVelCur = value; Vector.VectorLimit(ref mVelCur, mSpdMax); } }
	public Vector3 acceleration { get { return mAcceleration; } }
	public Vector3 position { get { return mTransform.position; } }
	public float speedCur { get { return mSpdCur; } }
	public float speedMax { get { return mSpdMax; } set { mSpdMax = value; } }
	public Vector3 forward { get { return mForwardCur; } }
	public Vector3 side { get { return mLeftCur; } }
	public float drag { get { return mDrag; } set { mDrag = value; } }
	public AgentSteer agentSteer { get { return this; } }
	public Transform transform{ get{ return mTransform; } }
	/// <summary>
	/// Only a real change acts. Clearing stop also resets the EvaluateStop sampling window so
	/// idling is measured afresh; setting it keeps the window.
	/// </summary>
	public bool stop
	{
		get { return mStop; }
		set
		{
			if (value != mStop)
			{
				if (!value)
				{
					mElapsedTime = 0f;
					mCount = 0;
					mAvgVelocity = Vector3.zero;
				}
				mStop = value;
			}
		}
	}

	void Awake(){
		mTransform = GetComponent<Transform> ();
		mRigidbody = GetComponent<Rigidbody> ();
		mPathColorDebug = ColorHSV.GetRandomColor (0, 180, 1, 1);
		// Agents start stopped, so neighbour queries that skip stopped agents ignore this one
		// until a steering call clears the flag.
		stop = true;
	}

	void FixedUpdate(){
		// Euler step a = F / m. Example: mass 1, force (4,0,0), fixed step 0.02 adds (0.08,0,0)
		// before the speed clamp.
		mVelCur += mAcceleration / mMass * Time.fixedDeltaTime;
		Vector.VectorLimit (ref mVelCur, mSpdMax);

		if (mRigidbody != null) {
			mRigidbody.velocity = mVelCur;
		} else {
			mTransform.position += mVelCur*Time.fixedDeltaTime;
		}

		// Drag runs only when no force was applied this step. If the drag step would be longer
		// than the velocity (fixedDeltaTime * mDrag > 1), velocity is zeroed instead of reversed.
		// Example: mDrag 2 at 0.02 s removes 4% of the velocity per step.
		if (mAcceleration == Vector3.zero) {
			Vector3 drag = -mVelCur * Time.fixedDeltaTime * mDrag;
			if (drag.sqrMagnitude > mVelCur.sqrMagnitude) {
				mVelCur = Vector3.zero;
			} else {
				mVelCur += drag;
			}
		}
		// Heading is flattened to the XZ plane and eased with t = fixedDeltaTime * 10 (0.2 at 0.02
		// s), so forward turns smoothly rather than snapping to velocity. Rotating by -90 about Y
		// gives the left side, e.g. forward (0,0,1) gives (-1,0,0).
		Vector3 forwardNxt = mVelCur.normalized;
		forwardNxt.y = 0;
		mForwardCur = Vector3.Lerp (mForwardCur, forwardNxt, Time.fixedDeltaTime * 10f);
		mLeftCur = Quaternion.Euler (0, -90, 0) * mForwardCur;
		
		if ( mDebugAgent ){
			Debug.DrawRay (mTransform.position, mVelCur.normalized * 150, Color.yellow);
			Debug.DrawRay (mTransform.position, mAcceleration.normalized * 300, Color.red);
		}

		mSpdCur = mVelCur.magnitude;
		// Clearing here means only forces applied since the previous fixed step affect the next
		// one.
		mAcceleration = Vector3.zero;
	}
	void LateUpdate()
	{
		// Progress is refreshed after the frame's movement and any path index changes.
		UpdateSteerPathProgress();
	}
	public void ApplyForce(Vector3 force)
	{
		mAcceleration += force;
	}
	/// <summary>
	/// Adds force up to a magnitude budget for the summed acceleration. Returns true once the
	/// budget is used up, so callers can skip lower-priority forces. Example: maxForce 5, current
	/// magnitude 3, force magnitude 4: the force is scaled to length 2, added, and true is
	/// returned.
	/// </summary>
	public bool ApplyForce(Vector3 forceToAdd, float maxForce)
	{
		float curMagnitude = mAcceleration.magnitude;
		float remainForce = maxForce - curMagnitude;
		if (remainForce <= 0) return true;
		float forceToAddMagnitude = forceToAdd.magnitude;
		if (forceToAddMagnitude <= remainForce)
			mAcceleration += forceToAdd;
		else
		{
			mAcceleration += forceToAdd.normalized * remainForce;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Desired velocity is the raw offset, not scaled to speed, so the steer grows with distance
	/// until clamped to factor.
	/// </summary>
	public Vector3 SteerSeek(Vector3 dest, float factor = 1)
	{
		Vector3 desired = dest - mTransform.position;
		Vector3 result = desired - mVelCur;
		Vector.VectorLimit(ref result, factor);
		stop = false;
		return result;
	}
	public void ResetForce()
	{
		stop = true;
		mAcceleration = Vector3.zero;
		mVelCur = Vector3.zero;
	}
	/// <summary>
	/// Desired velocity is full speed toward dest. When within 0.1 of it (squared 0.01) it returns
	/// zero without touching stop; otherwise the steer always has length factor.
	/// </summary>
	public Vector3 SteerSeekConstant(Vector3 dest, float factor = 1)
	{
		Vector3 desired = (dest - mTransform.position).normalized * mSpdMax;
		Vector3 result = desired - mVelCur;
		if (result.sqrMagnitude < 0.01f)
			return Vector3.zero;
		result = result.normalized * factor;
		stop = false;
		return result;
	}
	public Vector3 SteerFlee(Vector3 targetToFleeFrom, float factor = 1)
	{
		Vector3 desired = mTransform.position - targetToFleeFrom;
		Vector3 steer = desired - mVelCur;
		Vector.VectorLimit(ref steer, factor);
		stop = false;
		return steer;
	}
	/// <summary>
	/// Pushes the point offsetAhead along the current heading away from the target; with zero
	/// velocity that point is the agent's own position.
	/// </summary>
	public Vector3 SteerAvoid(Vector3 targetToAvoid, float offsetAhead, float factor = 1)
	{
		Vector3 ahead = mTransform.position + mVelCur.normalized * offsetAhead;
		Vector3 desired = ahead - targetToAvoid;
		Vector.VectorLimit(ref desired, factor);
		stop = false;
		return desired;
	}
	/// <summary>
	/// Looks ahead by the smaller of timeAhead and distance / own speed. Example: distance 10,
	/// speed 2 gives 5 s, so timeAhead 3 wins and the target is predicted 3 s along its velocity.
	/// </summary>
	public Vector3 SteerPursue(AgentSteer targetToPursue, float timeAhead, float factor = 1)
	{
		float distanceToAgent = Vector3.Distance(targetToPursue.mTransform.position, mTransform.position);
		float predictTimeToDestination = distanceToAgent / speedCur;
		float timeHorizon = predictTimeToDestination > timeAhead ? timeAhead : predictTimeToDestination;
		Vector3 predictedFuturePosition = targetToPursue.PredictFuturePosition(timeHorizon);
		stop = false;
		return SteerSeek(predictedFuturePosition, factor);
	}
	/// <summary>
	/// Same horizon as SteerPursue, but flees the predicted point.
	/// </summary>
	public Vector3 SteerEvade(AgentSteer targetToEvade, float timeAhead, float factor = 1)
	{
		float distanceToAgent = Vector3.Distance(targetToEvade.mTransform.position, mTransform.position);
		float predictTimeToDestination = distanceToAgent / speedCur;
		float timeHorizon = predictTimeToDestination > timeAhead ? timeAhead : predictTimeToDestination;
		Vector3 predictedFuturePosition = targetToEvade.PredictFuturePosition(timeHorizon);
		stop = false;
		return SteerFlee(predictedFuturePosition, factor);
	}
	/// <summary>
	/// If the velocity per second is longer than the remaining offset, it returns -velocity as a
	/// full brake. Otherwise it seeks with the raw offset, so the pull shrinks near the target.
	/// Leaves stop unchanged.
	/// </summary>
	public Vector3 SteerArriveDecelerate(Vector3 dest, float factor = 1)
	{
		Vector3 toTarget = dest - mTransform.position;
		if (mVelCur.sqrMagnitude > toTarget.sqrMagnitude)
			return -mVelCur;
		Vector3 desired = toTarget;
		Vector3 result = desired - mVelCur;
		Vector.VectorLimit(ref result, factor);
		return result;
	}
	/// <summary>
	/// Inside stoppingRadius, the steer, the agent's own velocity and its speed are all scaled by
	/// distance / stoppingRadius on every call, so repeated calls keep shrinking motion. Example:
	/// radius 4, distance 1 gives 0.25. The agent stops once speed is under 10% of mSpdMax.
	/// </summary>
	public Vector3 SteerArriveConstant(Vector3 dest, float stoppingRadius, float factor = 1)
	{
		Vector3 toTarget = dest - mTransform.position;
		Vector3 desired = toTarget.normalized * factor;
		Vector3 result = desired - mVelCur;

		float distance = toTarget.magnitude;
		if (distance < stoppingRadius)
		{
			float ratio = distance / stoppingRadius;
			result *= ratio;
			mVelCur *= ratio;
			mSpdCur *= ratio;
			if (mSpdCur < 0.1f * mSpdMax)
				stop = true;
			else
				stop = false;
		}
		else
			stop = false;
		return result;
	}
	/// <summary>
	/// The circle centre is forwarPt ahead along velocity. Every changeDur seconds a random integer
	/// angle is drawn; randomPt is forward scaled by radius * cos with its x replaced by radius *
	/// sin. Between draws the cached steer is returned unchanged. Time.deltaTime is used, so call
	/// once per frame.
	/// </summary>
	public Vector3 SteerWander(float forwarPt, float radius, float changeDur, Vector3 forward, float factor)
	{
		Vector3 center = mVelCur.normalized * forwarPt;

		if (mWanderElapsedTime > changeDur)
		{
			float rTheta = Random.Range (0, 360);
			Vector3 randomPt = forward * (radius * Mathf.Cos (rTheta));
			randomPt.x = radius * Mathf.Sin (rTheta);
			mWanderSteerCur = (center + randomPt) * factor;

			mWanderElapsedTime = 0;
		}
		else
			mWanderElapsedTime += Time.deltaTime;

		if (mDebugWander)
			Debug.DrawLine (mTransform.position + center, mTransform.position + mWanderSteerCur.normalized, Color.yellow);
		stop = false;
		return mWanderSteerCur;
	}
	/// <summary>
	/// Zeroing the timer means the next new wander target waits a full changeDur.
	/// </summary>
	public void SteerWanderReset()
	{
		mWanderElapsedTime = 0;
		mWanderSteerCur = Vector3.zero;
	}
	/// <summary>
	/// Once stopped, this returns true until the destination changes or another call clears stop.
	/// While far from curDest with no stopped neighbour within chkRange, it keeps the agent moving.
	/// Otherwise it samples finite-difference velocity each call for idlingDuration seconds. It
	/// then stops the agent if the average speed is under 20% of mSpdMax, e.g. 0.4 for max 2. Call
	/// once per frame.
	/// </summary>
	public bool EvaluateStop<T>(Vector3 curDest, float destRange, float idlingDuration, IEnumerable<T> agents, float chkRange) where T : IHasAgentSteer
	{
		if (mPrevDest != curDest){
			stop = false;
			mPrevDest = curDest;
		}
		if (mStop )
			return true;
		System.Func<AgentSteer, bool> OnAgentChk = (curAgent) =>
		{
			return curAgent.stop;
		};
		if (!IsTargetInRange (curDest, destRange) && !NeighbourRangeChk (agents, chkRange, OnAgentChk)) {
			stop = false;
			return false;
		}
		float spdAvg = 0;

		if (mElapsedTime >= idlingDuration)
		{
			// One decision per window; the accumulators reset after it whatever the outcome.
			var spdAvgVec = mAvgVelocity / mCount;
			spdAvg = spdAvgVec.magnitude;
			float spdThreashold = mSpdMax * 0.2f;
			if (spdAvg < spdThreashold)
			{
				mAcceleration = Vector3.zero;
				stop = true;

			}
			else
				stop = false;
			mCount = 0;
			mElapsedTime = 0;
			mAvgVelocity = Vector3.zero;
		}
		else
		{
			mElapsedTime += Time.deltaTime;
			Vector3 dist = (mTransform.position - mPrevPos) / Time.deltaTime;
			mAvgVelocity += dist;
			mPrevPos = mTransform.position;
			mCount++;
		}

		return mStop;
	}
	public Vector3 Test<T>(IEnumerable<T> othersContainer, float maxForce) where T : IHasAgentSteer
	{
		return Vector3.zero;
	}
	/// <summary>
	/// Returns for the first other agent closer than both radii plus minSeparationDistance, so
	/// container order decides ties. The push is the part of the offset perpendicular to our
	/// heading, via VectorPerpendicularComponent, normalized and times maxForce. OnAgentChk can
	/// exclude agents. Elements must be IHasAgentSteer or the foreach cast throws.
	/// </summary>
	public Vector3 SteerToAvoidCloseNeighbors(float minSeparationDistance, System.Collections.IEnumerable othersContainer, float maxForce, System.Func<AgentSteer, bool> OnAgentChk = null)
	{
		foreach (IHasAgentSteer agentInterface in othersContainer)
		{
			var other = agentInterface.agentSteer;
			if (other != this && other != null)
			{
				if (other.transform == null)
					Debug.Break();
				float sumRadius = mRadius + other.radius;
				float combinedMinseparationDist = minSeparationDistance + sumRadius;
				Vector3 pushDirection = mTransform.position - other.position;
				float centerDist = pushDirection.magnitude;

				if (OnAgentChk != null && !OnAgentChk (other)) {
					continue;
				}
				if (centerDist < combinedMinseparationDist)
				{
					Vector3 steeringForce;
					Vector3 perpendiculerVel = Vector.VectorPerpendicularComponent(pushDirection, forward);
					steeringForce = perpendiculerVel.normalized;
					if (mDebugUnalignedAvoidance)
					{
						Debug.DrawRay(mTransform.position, pushDirection, Color.yellow);
						Debug.DrawRay(mTransform.position, forward, Color.green);
						Debug.DrawRay(mTransform.position, steeringForce, Color.red);
					}
					return steeringForce * maxForce;
				}
			}
		}
		return Vector3.zero;
	}
	/// <summary>
	/// Keeps the earliest future nearest approach within minTimeToCollision whose predicted gap is
	/// under collisionDangerThreshold. Negative times (already past) are skipped. Returns null with
	/// zero out-positions when none qualifies.
	/// </summary>
	AgentSteer FindCollisionThreat(IEnumerable othersContainer, float minTimeToCollision, float collisionDangerThreshold, out Vector3 ourNearestApproach, out Vector3 threatNearestApproach, bool ignoreStoppedAgents = true)
	{
		AgentSteer agentSteerThreatToCollide = null;
		mHisPositionAtNearestApproach = new Vector3(0, 0, 0);
		mOurPositionAtNearestApproach = new Vector3(0, 0, 0);

		var minTimeToCollisionMemo = minTimeToCollision;
		threatNearestApproach = new Vector3();
		ourNearestApproach = new Vector3();
		foreach (IHasAgentSteer agentSteerInterface in othersContainer)
		{
			var other = agentSteerInterface.agentSteer;
			if (other == this)
				continue;
			if (ignoreStoppedAgents && other.stop)
				continue;
			float predictedTimeToCollide = PredictNearestApproachTime(other);
			if (predictedTimeToCollide >= 0f && predictedTimeToCollide < minTimeToCollisionMemo)
			{
				// This call writes the two nearest-approach fields, which are copied out only when
				// this candidate wins.
				if (ComputeNearestApproachPositions(other, predictedTimeToCollide) < collisionDangerThreshold)
				{
					minTimeToCollisionMemo = predictedTimeToCollide;
					agentSteerThreatToCollide = other;
					threatNearestApproach = mHisPositionAtNearestApproach;
					ourNearestApproach = mOurPositionAtNearestApproach;
				}
			}
		}
		return agentSteerThreatToCollide;
	}
	/// <summary>
	/// Reacts only to threats, and pushes off the threat's path using the offset's part
	/// perpendicular to the threat's heading, scaled by maxForce.
	/// </summary>
	public Vector3 SteerToAvoidWhileIdle(float minTimeToCollision, System.Collections.IEnumerable others, float maxForce)
	{
		Vector3 threatPos, posOmine;
		float collisionThreshold = mRadius * 2;

		AgentSteer threat = FindCollisionThreat(others, minTimeToCollision, collisionThreshold, out posOmine, out threatPos);

		if (threat == null)
			return Vector3.zero;
		Vector3 threatFwd = threat.forward;
		Vector3 offset = mTransform.position - threat.position;
		Vector3 perpendicularComp = Activate.Unity.Util.Vector.VectorPerpendicularComponent(offset, threatFwd) * maxForce;
		if (mDebugUnalignedAvoidance)
		{
			Debug.DrawRay(mTransform.position, threatFwd, Color.cyan);
			Debug.DrawRay(threat.position, offset, Color.white);
			Debug.DrawRay(mTransform.position, perpendicularComp, Color.green);
		}
		return perpendicularComp;
	}
	/// <summary>
	/// Overlapping neighbours take priority with zero extra separation. Otherwise the threat is
	/// classed by heading dot with 0.707 (cos 45°): head-on, same direction, or crossing. The
	/// result is a pure sideways force of maxForce, or zero when there is no threat.
	/// </summary>
	public Vector3 SteerToAvoidNeighbors(float minTimeToCollision, System.Collections.IEnumerable others, float maxForce)
	{
		Vector3 brakeForce = SteerToAvoidCloseNeighbors(0f, others, maxForce);
		if (brakeForce != Vector3.zero) return brakeForce;
		float sideToAvoid = 0f;

		Vector3 threatPos, posOmine;
		float collisionThreshold = mRadius * 2;

		AgentSteer threat = FindCollisionThreat(others, minTimeToCollision, collisionThreshold, out posOmine, out threatPos);

		if (threat != null)
		{
			Vector3 forwardFromMe = this.forward;
			Vector3 forwardFromThreat = threat.forward;
			float difDot = Vector3.Dot(forwardFromMe, forwardFromThreat);
			float isAlignedThreshold = 0.707f;
			bool isHeadon = difDot < -isAlignedThreshold;

			if (isHeadon)
			{
				Vector3 offSet = threatPos - mTransform.position;
				float sideDot = Vector3.Dot(offSet, this.side);
				// side points left, so a positive dot puts the threat's predicted point on our
				// left and -1 steers right.
				sideToAvoid = sideDot > 0 ? -1f : 1f;
			}
			else
			{
				float difDot2 = Vector3.Dot(forwardFromMe, forwardFromThreat);
				bool iAmSameDir = difDot2 > isAlignedThreshold;
				if (iAmSameDir)
				{
					Vector3 offSet = threat.position - mTransform.position;
					float sideDot = Vector3.Dot(offSet, this.side);
					sideToAvoid = sideDot > 0 ? -1f : 1f;
				}
				else
				{
					// In a crossing, only the agent at least as fast as the threat yields,
					// steering away from the side the threat is moving toward.
					if (threat.speedCur <= speedCur)
					{
						float steerSide = Vector3.Dot(this.side, threat.velocity);
						sideToAvoid = steerSide > 0 ? -1f : 1f;
					}

				}
			}
		}

		Vector3 sideBrakeForce = this.side * sideToAvoid * maxForce;
		return sideBrakeForce;
	}
	/// <summary>
	/// Extrapolates each agent along its smoothed flat heading times current speed, not its raw
	/// velocity, then stores both points in fields.
	/// </summary>
	float ComputeNearestApproachPositions(AgentSteer other, float time)
	{
		Vector3 velAtime = forward * speedCur * time;
		Vector3 otherVelAtTime = other.forward * other.speedCur * time;

		Vector3 myPositionAtNearestApproach = mTransform.position + velAtime;
		Vector3 otherPositionAtNearestApproach = other.position + otherVelAtTime;
		mOurPositionAtNearestApproach = myPositionAtNearestApproach;
		mHisPositionAtNearestApproach = otherPositionAtNearestApproach;

		return Vector3.Distance(myPositionAtNearestApproach, otherPositionAtNearestApproach);
	}
	/// <summary>
	/// Time of closest approach: -dot(dp, dv) / |dv|². Example: we are still at the origin, the
	/// other is at (10,0,0) moving (-2,0,0); unit dv is (-1,0,0), dot with (-10,0,0) is 10, /2
	/// gives 5 s. Equal velocities return 0.
	/// </summary>
	float PredictNearestApproachTime(AgentSteer other)
	{
		Vector3 mVel = velocity;
		Vector3 otherVel = other.velocity;
		Vector3 relativeVelocity = otherVel - mVel; // right triangle
		float diagMagnitude = relativeVelocity.magnitude; // Hypotenuse
		if (diagMagnitude == 0)
			return 0;
		Vector3 relativeDirBunit = relativeVelocity / diagMagnitude;
		Vector3 relativePosition = mTransform.position - other.position;
		float dotRelPosrelVelBunit = Vector3.Dot(relativeDirBunit, relativePosition);
		return dotRelPosrelVelBunit / diagMagnitude;
	}
	void DebugAvoidance()
	{
		if (!mDebugUnalignedAvoidance) return;
		if (mOurPositionAtNearestApproach != new Vector3(0, 0, 0) || mHisPositionAtNearestApproach != new Vector3(0, 0, 0))
		{
			Gizmos.color = new Color(1, 1, 0);
			Gizmos.DrawWireSphere(mOurPositionAtNearestApproach, mRadius);
			Gizmos.color = new Color(1, 0, 0);
			Gizmos.DrawLine(mTransform.position, mHisPositionAtNearestApproach);
		}
	}
	/// <summary>
	/// Casts three feelers: left and right at sideAng degrees off transform forward with length
	/// sideLen, then forward with length len. Example: sideAng 30, sideLen 2 gives local (∓1, 0,
	/// 1.732) before normalizing. The first hit in that order wins. Uses a SphereCast when
	/// rayRadius &gt; 0.
	/// </summary>
	public Vector3 SteerContainment(float len, float sideLen, float rayRadius, float sideAng, LayerMask layer, float factor = 1)
	{
		if (len == 0 || sideLen == 0)
			return Vector3.zero;
		float ang = sideAng * Mathf.Deg2Rad;
		float x = sideLen * Mathf.Sin(ang);
		float z = sideLen * Mathf.Cos(ang);
		Vector3 leftward = mTransform.TransformDirection(new Vector3(-x, 0, z));
		Vector3 rightward = mTransform.TransformDirection(new Vector3(x, 0, z));
		leftward.Normalize();
		rightward.Normalize();

		Vector3 agentPos = mTransform.position;
		Ray forward = new Ray(agentPos, this.transform.forward);
		Ray toLeft = new Ray(agentPos, leftward);
		Ray toRight = new Ray(agentPos, rightward);
		if (mDebugContainment)
		{
			Debug.DrawRay(forward.origin, mTransform.forward * len, Color.yellow);
			Debug.DrawRay(toLeft.origin, leftward * sideLen, Color.yellow);
			Debug.DrawRay(toRight.origin, rightward * sideLen, Color.yellow);
		}
		Ray[] rays = new Ray[] { toLeft, toRight, forward };
		for (int i = 0; i < rays.Length; i++)
		{
			RaycastHit hitObject;
			bool isHit = false;
			float rayLen = i == rays.Length - 1 ? len : sideLen;
			if (rayRadius > 0)
				isHit = Physics.SphereCast(rays[i], rayRadius, out hitObject, rayLen, layer.value);
			else
				isHit = Physics.Raycast(rays[i], out hitObject, rayLen, layer.value);
			if (isHit)
			{
				// Steers along the hit normal's part perpendicular to our motion, normalized and
				// times factor.
				Vector3 containForce = Vector.VectorPerpendicularComponent(hitObject.normal, mVelCur.normalized);
				containForce.Normalize();

				if (mDebugContainment)
				{
					Debug.DrawRay(hitObject.point, hitObject.normal * 1000f, Color.cyan);
					Debug.DrawRay(agentPos, containForce * 10000, Color.red);
				}
				return containForce * factor;
			}
		}

		return Vector3.zero;
	}
	/// <summary>
	/// Among moving agents in the cone within summed radii, and not much faster than us (our speed
	/// above 95% of theirs), it picks the slowest. It matches half its velocity. radius only sets
	/// the debug ray length.
	/// </summary>
	public Vector3 SteerQueuing<T>(IEnumerable<T> crowds, float radius, float cosAng) where T : IHasAgentSteer
	{
		Vector3 steer = Vector3.zero;
		float nearestSpdCur = 100000f;
		AgentSteer nearestAgent = null;
		foreach (IHasAgentSteer obj in crowds)
		{
			var agent = obj.agentSteer;
			if (agent == this || agent.stop)
				continue;
			float sumRadius = agent.radius + mRadius;
			if (RangeChk(agent.position, sumRadius, cosAng))
			{
				if (speedCur > agent.speedCur * 0.95f)
				{
					if (agent.speedCur < nearestSpdCur)
					{
						nearestSpdCur = agent.speedCur;
						nearestAgent = agent;
					}
				}
			}
		}
		if (nearestAgent != null)
		{
			steer = nearestAgent.velocity * 0.5f - mVelCur;
			if (mDebugContainment)
				Debug.DrawRay(mTransform.position, steer, Color.red);
		}
		Debug.DrawRay(mTransform.position, mForwardCur * radius, Color.yellow);
		// Unlike the other steering methods, the steer is already added to velocity and
		// acceleration here, so passing the result to ApplyForce adds it a second time.
		mVelCur += steer;
		mSpdCur = mVelCur.magnitude;
		mAcceleration += steer;
		return steer;
	}
	public Vector3 SteerFollowWall(float len, float sideLen, LayerMask layer, float factor = 1)
	{
		if (len == 0 || sideLen == 0)
			return Vector3.zero;
		// At 90 degrees z is about zero, so the side rays point straight left and right from a
		// point len ahead along the smoothed heading.
		float ang = 90 * Mathf.Deg2Rad;
		float x = sideLen * Mathf.Sin(ang);
		float z = sideLen * Mathf.Cos(ang);
		Vector3 toLeftDir = mTransform.TransformDirection(new Vector3(-x, 0, z));
		Vector3 toRightDir = mTransform.TransformDirection(new Vector3(x, 0, z));
		toLeftDir.Normalize();
		toRightDir.Normalize();
		Vector3 agentPos = mTransform.position;
		Vector3 agentFrontPos = agentPos + forward * len;
		Ray agentToFrontRay = new Ray(agentPos, mTransform.forward);
		Ray rayToleftDir = new Ray(agentFrontPos, toLeftDir);
		Ray rayToRightDir = new Ray(agentFrontPos, toRightDir);
		if (mDebugContainment)
		{
			Debug.DrawRay(agentToFrontRay.origin, mTransform.forward * len, Color.yellow);
			Debug.DrawRay(rayToleftDir.origin, toLeftDir * sideLen, Color.yellow);
			Debug.DrawRay(rayToRightDir.origin, toRightDir * sideLen, Color.yellow);
		}
		Ray[] rays = new Ray[] { rayToleftDir, rayToRightDir, agentToFrontRay };
		for (int i = 0; i < rays.Length; i++)
		{
			RaycastHit hitObject;
			bool isHit = Physics.Raycast(rays[i], out hitObject, i == rays.Length - 1 ? len : sideLen, layer.value);
			if (isHit)
			{
				// The goal is 2 * sideLen out from the wall along its normal, e.g. 3 units for
				// sideLen 1.5, sought at constant magnitude.
				Vector3 dest = hitObject.point + hitObject.normal * sideLen * 2;
				// The reflected vector feeds only the debug line.
				if (hitObject.distance < len * 0.6f)
				{
					float distanceFromFloor = len - hitObject.distance;
					Vector3 dirToHitNormal = rays[i].direction * distanceFromFloor;
					Vector3 dirReflected = Vector3.Reflect(dirToHitNormal, hitObject.normal);

					Debug.DrawLine(hitObject.point, hitObject.point + dirReflected, Color.red);
				}
				if (mDebugContainment)
					Debug.DrawLine(hitObject.point, dest, Color.cyan);
				return SteerSeekConstant(dest, factor);
			}
		}

		return Vector3.zero;
	}
	/// <summary>
	/// Probes a sphere len ahead along velocity. Of the overlapping colliders it picks the one
	/// whose transform position, not surface, is nearest the agent. It then seeks a point offset
	/// from that collider's bounds toward the probe centre.
	/// </summary>
	public Vector3 SteerFollowWallSphere(float len, float offset, float rad, LayerMask layer, float factor = 1)
	{
		Vector3 agentPos = mTransform.position;
		Vector3 agentToDir = agentPos + mVelCur.normalized * len;
		Collider[] others = Physics.OverlapSphere(agentToDir, rad, layer.value);
		float minDist = float.PositiveInfinity;
		int minIdx = 0;
		for (int i = 0; i < others.Length; i++)
		{
			float dist = Vector3.Distance(others[i].transform.position, mTransform.position);
			if (dist < minDist)
			{
				minDist = dist;
				minIdx = i;
			}
		}
		if (others.Length != 0)
		{
			Vector3 closestPt = others[minIdx].ClosestPointOnBounds(agentToDir);
			Vector3 dest = closestPt + (agentToDir - closestPt).normalized * offset;
			if (mDebugContainment)
				Debug.DrawLine(closestPt, dest, Color.cyan);
			return SteerSeekConstant(dest, factor);
		}
		return Vector3.zero;
	}
	/// <summary>
	/// Averages the headings of moving agents within summed radii times radiusMultiplier and inside
	/// a cone of cos 0.81, about 36 degrees each side. The debug ray is drawn on every call.
	/// </summary>
	public Vector3 FlockAlignment<T>(IEnumerable<T> agentContainer, float radiusMultiplier, float factor) where T : IHasAgentSteer
	{
		Vector3 steer = Vector3.zero;
		int membersCount = 0;
		foreach (IHasAgentSteer obj in agentContainer)
		{
			AgentSteer agent = obj.agentSteer;
			if (agent == this || agent.stop)
				continue;

			float flockRadius = (agent.radius + mRadius) * radiusMultiplier;
			if (RangeChk(agent.position, flockRadius, 0.81f))
			{
				steer += agent.forward;
				++membersCount;
			}
		}
		steer /= membersCount;
		steer.Normalize();
		Debug.DrawRay(mTransform.position, steer * 100f, Color.yellow);
		return steer * factor;
	}
	/// <summary>
	/// Uses a plain distance radius, not agent radii, and counts stopped agents too; steers toward
	/// the neighbours' centroid at length factor.
	/// </summary>
	public Vector3 FlockCohesive(IEnumerable<AgentSteer> agents, float radius, float factor)
	{
		Vector3 steer = Vector3.zero;
		Vector3 center = Vector3.zero;
		int count = 0;
		foreach (var others in agents)
		{
			if (others == this)
				continue;
			float distSqr = (mTransform.position - others.position).sqrMagnitude;

			if (distSqr < radius * radius)
			{
				center += others.position;
				count++;
			}
		}
		center /= count;
		// dir vec from current pos toward center
		steer = center - mTransform.position;
		steer.Normalize();

		return steer * factor;
	}
	/// <summary>
	/// Each neighbour adds distVec / distSqr, a push of length 1/distance. Example: distance 2
	/// gives 0.5, distance 0.5 gives 2, so close agents dominate. Returns zero when none are in
	/// range.
	/// </summary>
	public Vector3 FlockSeperate(IEnumerable agentContainer, float radiusMultiplier, float factor = 1)
	{
		Vector3 steer = Vector3.zero;
		int count = 0;
		foreach (IHasAgentSteer obj in agentContainer)
		{
			AgentSteer otherAgent = obj.agentSteer;
			if (otherAgent == this)
				continue;
			Vector3 distVec = mTransform.position - otherAgent.position;
			float distSqr = distVec.sqrMagnitude;
			float sumRadius = (otherAgent.radius + mRadius) * radiusMultiplier;
			if (distSqr <= sumRadius * sumRadius)
			{
				count++;
				steer += distVec / distSqr;
			}
		}
		if (count > 0)
		{
			steer /= count;
			steer.Normalize();
		}
		return steer * factor;
	}

	public SteerPath steerPathCur{get{ return mCurPath; }}
	/// <summary>
	/// Next waypoint after the current segment start: clamped to the last point when not looping,
	/// wrapped with IncrementWrap when looping.
	/// </summary>
	public Vector3 steerPathNxtDst {
		get{
			int nxtIdx = mCurPathIdx + 1;
			if (!mLoop)
				nxtIdx = Mathf.Clamp (nxtIdx, 0, mCurPath.paths.Length - 1);
			else
				nxtIdx = mCurPathIdx.IncrementWrap (mCurPath.paths.Length - 1);
			return mCurPath.paths [nxtIdx];
		}
	}
	/// <summary>
	/// A null path clears the path and returns with index, loop and stop untouched. The path's
	/// debug colour is set to this agent's, so a shared path shows the last setter's colour.
	/// </summary>
	public void PathSet(SteerPath curPath, bool loop = false, bool getClosestPath = false)
	{
		mCurPath = curPath;
		if (mCurPath == null)
			return;
		mCurPath.debugColor = mPathColorDebug;
		if (getClosestPath)
			mCurPathIdx = mCurPath.GetClosestPath (mTransform.position, loop);
		else
			mCurPathIdx = 0;
		mLoop = loop;
		stop = false;
	}
	public void ResetIndex()
	{
		mCurPathIdx = 0;
	}
	public float PathTravelled01Get(){
		return mPathProgress01;
	}
	public Vector3 SteerFollowPathArriveDecelerate(float futureDist, float pathRadius, float factor = 1)
	{
		if (mCurPath == null)
			return Vector3.zero;
		Vector3[] paths = mCurPath.paths;
		// The last two indices cover the final segment, which, when not looping, switches to
		// arriving at the endpoint.
		if (!mLoop && mCurPathIdx >= paths.Length - 2) // if not loop and approaching to the end of the path , arrive
			return SteerArriveDecelerate(paths[paths.Length - 1], factor);
		return SteerFollowPath(futureDist, pathRadius, factor);
	} 
	/// <summary>
	/// Same switch as SteerFollowPathArriveDecelerate, but arrival slows within stoppingRadius and
	/// can set stop.
	/// </summary>
	public Vector3 SteerFollowPathArriveConstant(float futureDist, float pathRadius, float stoppingRadius, float factor = 1)
	{
		if (mCurPath == null)
			return Vector3.zero;
		Vector3[] paths = mCurPath.paths;
		if (!mLoop && mCurPathIdx >= paths.Length - 2) // if not loop and approaching to the end of the path , arrive
			return SteerArriveConstant(paths[paths.Length - 1], stoppingRadius, factor);
		return SteerFollowPath(futureDist, pathRadius, factor);
	}
	/// <summary>
	/// Predicts futureDist ahead along velocity and projects that point onto the current segment.
	/// It then aims futureDist further along the segment. At most one segment advance happens per
	/// call, when IsPathIdxInRange rejects the projection. Indices always wrap here; only the
	/// Arrive variants stop at the end.
	/// </summary>
	public Vector3 SteerFollowPath(float futureDist, float radius, float factor=1)
	{
		if (mCurPath == null)
			return Vector3.zero;
		Vector3[] paths = mCurPath.paths;

		Vector3 predictedPathDist = mVelCur;
		predictedPathDist.Normalize();
		predictedPathDist *= futureDist;

		Vector3 predictedPos = mTransform.position + predictedPathDist;
		Vector3 target = Vector3.zero;
		
		int nxtPathIdx = mCurPathIdx.IncrementWrap(paths.Length-1);
		Vector3 pathCur = paths [mCurPathIdx];
		Vector3 pathNxt = paths [nxtPathIdx];
		Vector3 pathDir = pathNxt - pathCur;


		Vector3 normalPt = Vector.VectorNormalPtGet(predictedPos, pathCur, pathNxt);
		float diff = Vector3.Dot(normalPt - pathCur, pathDir);
		//아직 현재 path에 도달중임을 표현합니다.
		if (diff < 0)
			normalPt = pathCur;
		if(!mCurPath.IsPathIdxInRange(mCurPathIdx, normalPt, radius))
		{
			mCurPathIdx = mCurPathIdx.IncrementWrap(paths.Length - 1);
			nxtPathIdx = mCurPathIdx.IncrementWrap(paths.Length - 1);
			pathCur = paths[mCurPathIdx];
			pathNxt = paths[nxtPathIdx];
			pathDir = pathNxt - pathCur;


			normalPt = Vector.VectorNormalPtGet(predictedPos, pathCur, pathNxt);
			
		}
		//나아갈 방향을 계산합니다.
		target = normalPt + pathDir.normalized * futureDist;
		float predicteDist = (predictedPos - normalPt).sqrMagnitude;
		Vector3 steer = Vector3.zero;
		// Off the path by more than radius, seek the target; on it, head straight for the next
		// waypoint with length factor.
		if (predicteDist > radius*radius)
			steer = SteerSeekConstant(target, factor);
		else
		{
			Vector3 nxtPathDir = pathNxt - mTransform.position;
			nxtPathDir.Normalize();
			steer = nxtPathDir * factor;
		}

		if (mDebugPath) {
			Debug.DrawLine (normalPt, target, Color.white);
			Debug.DrawLine (mTransform.position, predictedPos, Color.cyan);
			Debug.DrawLine (predictedPos, normalPt, Color.yellow);
		}
		return steer;
	}

	void UpdateSteerPathProgress(){
		if (mCurPath == null) {
			mPathProgress01 = 0;
			return;
		}
		// Progress is delegated to SteerPath.Distance01Get and is 0 when no path is set.
		mPathProgress01 = mCurPath.Distance01Get (mCurPathIdx, mTransform.position, mLoop);
	}
	void DebugSteerPath()
	{
		if (mDebugPath && mCurPath != null)
			mCurPath.DebugDraw(5f);
	}
	/// <summary>
	/// Squared distance test first, then a cone test on the smoothed forward. Example: cosAngRange
	/// 0.5 accepts targets within 60 degrees of forward.
	/// </summary>
	public bool RangeChk(Vector3 targetPos, float radius, float cosAngRange)
	{

		Vector3 diff = targetPos - mTransform.position;
		if (diff.sqrMagnitude > radius * radius)
		{
			return false;
		}
		float dot = Vector3.Dot(forward, diff.normalized);
		if (dot >= cosAngRange)
		{
			if (mDebugAgent){
				float ang = Mathf.Acos(cosAngRange) * Mathf.Rad2Deg;
				Vector3 left = Quaternion.Euler(0, ang, 0) * forward;
				Vector3 right = Quaternion.Euler(0, -ang, 0) * forward;
				Debug.DrawRay(mTransform.position, left.normalized * radius, Color.cyan);
				Debug.DrawRay(mTransform.position, right.normalized * radius, Color.cyan);
				Debug.DrawRay(mTransform.position, diff);
			}
			return true;
		}
		return false;
	}
	/// <summary>
	/// Sphere test only, no cone. Returns true at the first in-range agent the callback accepts; a
	/// null container gives false.
	/// </summary>
	public bool NeighbourRangeChk<T>(IEnumerable<T> agentContainer, float radius, System.Func<AgentSteer, bool> OnAgentChk) where T : IHasAgentSteer
	{
		if (agentContainer == null)
			return false;
		foreach (IHasAgentSteer others in agentContainer)
		{
			AgentSteer agent = others.agentSteer;
			if (agent == this)
				continue;

			if (IsTargetInRange(agent.position, radius))
			{
				if (OnAgentChk(agent))
					return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Same as the other overload but uses the forward cone of RangeChk.
	/// </summary>
	public bool NeighbourRangeChk(IEnumerable<AgentSteer> agents, float radius, float cosAngle, System.Func<AgentSteer, bool> OnAgentChk)
	{
		foreach(AgentSteer agent in agents)
		{
			if(agent == this)
				continue;
			if(RangeChk(agent.position, radius, cosAngle))
			{
				if (OnAgentChk(agent))
					return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Straight-line extrapolation along the current velocity.
	/// </summary>
	public Vector3 PredictFuturePosition(float t){
		return mTransform.position + mVelCur * t;
	}
	/// <summary>
	/// Strict comparison, so a range of 0 never matches.
	/// </summary>
	public bool IsTargetInRange(Vector3 targetPos, float range)
	{
		if ((targetPos - mTransform.position).sqrMagnitude < range * range)
			return true;
		return false;
	}
}
