/*
 * Moves a radar dispatcher from a random start toward either a fixed point or a moving
 * ITargetDispatchable. Each Dispatch overload resets the state, then sets the seek callback that
 * Update runs every frame. The seek aims past the target so the agent keeps its speed. It raises
 * mOnReachedTarget once on arrival and then raises mOutOfRadar on each frame the agent is more
 * than 1.1 units from the main container.
 */
using UnityEngine;
using Activate.Unity.Util;
using System;

public class RadarTargetDispatcher : MonoBehaviour
{
	public event Action<RadarTargetDispatcher> mOutOfRadar;
	public event Action<ITargetDispatchable> mOnReachedTarget;

	#region properties

	public Vector3 position
	{
		get{ return mAgentSteer.transform.position; }
		set{ mAgentSteer.transform.position = value; }
	}

	public int slotIdx
	{
		set{ mSlotIdx = value; }
		get{ return mSlotIdx; }
	}
	#endregion

	#region slots
	[SerializeField]
	private float mSteerForcemax;

	[SerializeField]
	private Transform mMainContainer;
	#endregion

	#region privates
	private AgentSteer mAgentSteer;
	private bool mReachedTarget;
	private Transform mTrans;
	private RadarTargetOrient mOrient;
	private ITargetDispatchable mTarget;
	private Vector3 mTargetPos;
	private Action mSteerCurCb;
	private float mTime;
	/// <summary>
	/// -1 means no slot has been assigned.
	/// </summary>
	private int mSlotIdx = -1;
	#endregion

	#region unity methods
	void Awake()
	{
		mAgentSteer = GetComponent<AgentSteer>();
		mTrans = GetComponent<Transform>();
		mOrient = GetComponent<RadarTargetOrient>();
	}
	void Update()
	{
		if(mSteerCurCb != null) mSteerCurCb();
	}
	#endregion
		
	#region publics

	public void Dispatch(Vector3 target)
	{
		mTargetPos = target;
		DispatchInit(mTargetPos);
		// A target of exactly Vector3.zero is treated as none by SteerSeekPosition, so nothing is
		// steered.
		mSteerCurCb = SteerSeekPosition;
	}

	/// <summary>
	/// Returns the straight-line travel time at full speed: 3 units at speedMax 1.5 gives 2
	/// seconds.
	/// </summary>
	public float Dispatch(ITargetDispatchable target)
	{
		mTarget = target;
		DispatchInit(mTarget.position);

		mTime = 0f;
		Vector3 targetPos = TargetPosGet();
		Vector3 pos = mAgentSteer.position;
		Vector3 toTarget = targetPos - pos;

		float estimatedTravelTime = toTarget.magnitude/ mAgentSteer.speedMax;
		// Starts the agent already heading at the target, with a speed of mSteerForcemax.
		mAgentSteer.velocity = toTarget.normalized * mSteerForcemax;

		print("ESTIMEATED REACHED TIME:" + estimatedTravelTime);
		mSteerCurCb = SteerSeekTarget;
		return estimatedTravelTime;
	}
	#endregion

	#region privates

	void DispatchInit(Vector3 targetPos)
	{
		StartPosRandomize(targetPos);
		mAgentSteer.ResetForce();
	    // Clears the reached flag so the reached and out-of-radar checks start over.
	    mReachedTarget = false;
	}

	void SteerSeekPosition()
	{
		if(mTargetPos == Vector3.zero) return;
		SeekPosition(mTargetPos);
	}

	void SteerSeekTarget()
	{
		if(mTarget == null) return;

		Vector3 targetPos = TargetPosGet();

		// The callback reports whichever target is current when arrival is detected.
		Action cb = delegate { 
			if(mOnReachedTarget != null) mOnReachedTarget(mTarget);
		};

		SeekPosition(targetPos, cb);
	}

	void SeekPosition(Vector3 targetPos, Action cb = null)
	{
		Vector3 posT = mAgentSteer.position;
		// All seeking is done at the agent's own depth, so only x and y distances count.
		targetPos.z = posT.z;
		
		//Make a static direction direction to go beyond the target. so it won't try to slow
		//down when it nears target.

		Vector3 d = (targetPos -  posT);
		d.Normalize();

		// Aim point is 1.2 units past the target along the current approach direction.
		Vector3 targetMod = targetPos + (d * 1.2f);

		
		Vector3 steer = mAgentSteer.SteerSeekConstant(targetMod, mSteerForcemax);

		// After arrival the agent keeps going straight ahead instead of turning back toward the
		// target.
		if(mReachedTarget) steer = mAgentSteer.forward * mSteerForcemax;

		steer.z = 0;
		mAgentSteer.ApplyForce(steer, mSteerForcemax);

		Debug.DrawLine(posT, targetPos, Color.blue);

		//Use original target to check if it is not overlapping.

		if(!mReachedTarget && Vector.WithinRadius(targetPos, posT, 0.1f))
		{
			// The flag makes the callback fire only once per dispatch.
			mReachedTarget = true;
			if(cb != null) cb();
		}


		Vector3 mainContainerPos = mMainContainer.position;
		mainContainerPos.z = posT.z;

		// Out-of-radar is checked only after arrival and is raised on every frame the agent stays
		// more than 1.1 units from the container.
		if(mReachedTarget && !Vector.WithinRadius(mainContainerPos, posT, 1.1f))
		{
			if(mOutOfRadar != null) mOutOfRadar(this);
		}

		// The elapsed seek time is only counted here.
		mTime += Time.deltaTime;
		mOrient.OrientSetup(mAgentSteer.velocity);
	}

	Vector3 TargetPosGet()
	{
		Vector3 p = mTarget.position;
		p.z = mAgentSteer.position.z;
		return p;
	}
	void StartPosRandomize(Vector3 targetPos)
	{
		float dist = 0;
	
		Vector3 rand = Vector3.zero;

		// Draws random local start points from Math.RandomPos until the start, compared at the
		// target's depth, is at least 1 unit from the target; local z is pinned at -0.02.
		while(dist < 1f)
		{
			rand = Activate.Unity.Util.Math.RandomPos(new Vector3(0f, 1.1f, 0f), Vector3.forward);
			rand.z = -0.02f;

			mAgentSteer.transform.localPosition = rand;



			Vector3 p = mAgentSteer.position;
			p.z = targetPos.z;
			dist = (targetPos - p).magnitude;
			print("DISTANCE:" + dist);


		}
	}

	#endregion

}
