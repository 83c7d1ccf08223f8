/*
 * Eases the transform toward a target position and z angle every LateUpdate, and adds a vertical
 * bounce taken from SmoothCurve of a running time. The eased position is stored separately in
 * mPosCur, so the bounce offset never feeds back into the easing.
 */
using UnityEngine;

/// <summary>
/// Bounce sprite for cursor. Designed for tk2dSprite
/// </summary>
public class Tk2dBounce : MonoBehaviour
{

	//-- Fields ---------------------------------------------------
	private Transform mTrans;

	//[ Inspector Fields ] -------------
	[SerializeField] private float mAmplitude = 0.5f;
	[SerializeField] private float mSpd = 1f;

	//[ Properties ] -------------------
	private Vector3 mPosTarget;
	private Vector3 mPosCur;
	private float mAngTarget;
	private float mAngCur;

	/// <summary>
	/// Starting at 0.5 sets the curve input used on the first frame.
	/// </summary>
	private float mElapsedTime = 0.5f;


	//-- Properties ------------------------------------------------------------
	public Vector3 position
	{
		get { return mPosTarget; }
		set
		{
			mPosTarget = value;
		}
	}
	/// <summary>
	/// The target z rotation, in degrees, as used by Quaternion.Euler.
	/// </summary>
	public float ang { set { mAngTarget = value; }}




	//-- Unity Methods ---------------------------------------------
	void Awake()
	{
		mTrans = GetComponent<Transform>();
		mPosCur = mTrans.position;
		mPosTarget = mPosCur;
	}
	void LateUpdate()
	{
		//-- Bounce square
		float ratioVal = Activate.Unity.Util.Math.SmoothCurve(mElapsedTime);
		float offset = mAmplitude * 0.5f;
		// Gives y = |ratio*amp - amp/2|. With amp 0.5, a ratio of 0 gives 0.25, 0.5 gives 0 and 1
		// gives 0.25, so the absolute value turns a sweep into a bounce.
		Vector3 offsetVec3 = new Vector3(0f, Mathf.Abs((-offset) + ratioVal * mAmplitude), 0f);

		// One easing fraction is shared by position and angle, about 0.17 per frame at 60 fps.
		float lerpT = Time.smoothDeltaTime * 10f;
		mPosCur = Vector3.Lerp(mPosCur, mPosTarget, lerpT);
		// TransformDirection rotates the offset with the object, so the bounce follows its current
		// tilt.
		mTrans.position = mPosCur + mTrans.TransformDirection(offsetVec3);

		//-- Rotate
		mAngCur = Mathf.LerpAngle(mAngCur, mAngTarget, lerpT);
		mTrans.rotation = Quaternion.Euler(0f, 0f, mAngCur);
			

		// mSpd scales how fast the curve input advances.
		mElapsedTime += Time.deltaTime * mSpd;
		// Draws a line in the editor from the displayed position to the target.
		Debug.DrawLine(mTrans.position, mPosTarget);
	}
}
