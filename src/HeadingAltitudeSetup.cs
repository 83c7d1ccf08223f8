/*
 * Builds a heading/altitude reading from device acceleration plus a slowly drifting random offset,
 * and reports whether the player has held it near neutral. InputUpdate must run every frame: it
 * advances the drift, eases the orientation toward the input plus drift, and, after 1.5 s of
 * calls, evaluates the match. Reset clears the timer, the samples and the match flag for a new
 * round.
 */
using Activate.Unity.Util;

using UnityEngine;

public class HeadingAltitudeSetup : MonoBehaviour
{
	#region slots
	[SerializeField]
	private float mDrag = 0.01f;

	[SerializeField]
	private float mSteerForceMax = 0.1f;
	#endregion
	#region privates
	
	private Vector3 mRandAccel = Vector3.zero;
	private RandForce mRandForce;
	private bool mOrientMatch;

	/// <summary>
	/// Stored as a Vector2, so any z from the Vector3 sums is dropped and the orientation property
	/// returns z = 0.
	/// </summary>
	private Vector2 mOrientation = Vector2.zero;

	private DeltaSample mOrientSample = new DeltaSample(5); 

	private float mElapsedTimeEval;
	#endregion
	#region properties
	public Vector3 orientation{ get{ return mOrientation; } }

	public bool isOrientMatched
	{
		get { return mOrientMatch; }
	}
	#endregion
	
	#region unity methods
	void Awake()
	{
		mRandForce = GetComponent<RandForce>();
		mOrientation = Vector3.zero;
	}
	#endregion
	#region publics
	public void Reset()
	{
		mOrientMatch = false;
		mOrientSample.Clear();
		mOrientation = Vector3.zero; 
		mElapsedTimeEval = 0;
	}

	public void InputUpdate(InputContext<RTSInputContext> input)
	{
		RandForceUpdate();

		// Maps raw y around -0.75 to the range -1..1: -0.75 becomes 0, -0.5 becomes 1 and -1
		// becomes -1.
		Vector3 accelRaw = input.accelCur;
		float horizon = -0.75f;

		accelRaw.y = Mathf.Clamp((accelRaw.y - horizon) / (1f - 0.75f), -1f, 1f);
		//this accel become the random reference to match when player evaluate the direction.

		mOrientation = Vector3.Lerp(mOrientation, 
									accelRaw + mRandAccel, 
									Time.deltaTime * 4f); 

		// The first 1.5 s after Reset only counts time, so early input cannot count as a match.
		if(mElapsedTimeEval >= 1.5f)
			OrientMatchEval();
		else
			mElapsedTimeEval += Time.deltaTime;
	}

	private void OrientMatchEval()
	{
		
		Vector3 orientCheckerHori = mOrientation;
		orientCheckerHori.y = 0; 

		// With y zeroed, the dot with the right axis is just the x component.
		float dotHori = Vector3.Dot(orientCheckerHori, Vector3.right);

		Vector3 orientCheckerVert = mOrientation;
		orientCheckerHori.y = 0; 
		float dotVert = Vector3.Dot(orientCheckerVert, new Vector3(0, -0.75f, 0));

		// Stores |x| and |0.75·y| as one sample; mOrientSample is built with 5.
		mOrientSample.Add(new Vector2(Mathf.Abs(dotHori), Mathf.Abs(dotVert)));

		Vector2 deltaAve = mOrientSample.Average();
		float avg = ( Mathf.Abs(deltaAve.x)+ Mathf.Abs(deltaAve.y))* 0.5f;

		// Matched when the mean of both averaged components is at most 0.012; x = 0.01 and y =
		// 0.01 give (0.01 + 0.0075) / 2 = 0.00875, a match.
		mOrientMatch = avg  <= 0.012f;
	}

	#endregion

	void RandForceUpdate()
	{
		Vector3 randForce = mRandForce.UpdateForce();
		// The random force is integrated over time into the drift.
		mRandAccel += (randForce * Time.deltaTime);
		Vector.VectorLimit(ref mRandAccel, mSteerForceMax);
		// Drag opposes the drift by mDrag per second; if one frame of drag would overshoot, the
		// drift is set to zero so it cannot flip direction.
		Vector3 drag = -mRandAccel.normalized * mDrag * Time.deltaTime;
		if(drag.sqrMagnitude > mRandAccel.sqrMagnitude)
		{
			mRandAccel = Vector3.zero;
		}
		else
		{
			mRandAccel += drag;
		}
	}

}
