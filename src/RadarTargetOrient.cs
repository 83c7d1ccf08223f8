using Activate.Unity.Util;

using UnityEngine;

/// <summary>
/// Smoothly turns a radar sprite so that its local up axis points along a given 2D direction.
/// OrientSetup only stores the goal rotation, and LateUpdate eases toward it each frame at 5 ×
/// deltaTime.
/// </summary>
public class RadarTargetOrient : MonoBehaviour
{
	private Quaternion mAdjust;
	private Transform mTrans;
	private Quaternion mRotCur;

	void Awake()
	{
		mTrans = GetComponent<Transform>();
		// Rotates local up onto forward, so after LookRotation the sprite's up axis follows the
		// direction.
		mAdjust = Quaternion.FromToRotation(Vector3.up, Vector3.forward);
		mRotCur = mTrans.rotation;
	}

	public void OrientSetup(Vector3 dir)
	{
		// A zero direction keeps the last heading instead of making a degenerate rotation.
		if(dir == Vector3.zero) return;
		
		// Vector3.back as the up hint keeps the result in the screen plane facing the camera.
		Quaternion rot = Quaternion.LookRotation(dir, Vector3.back);
		mRotCur = rot * mAdjust;

	}

	void LateUpdate()
	{
		mTrans.rotation = Quaternion.Lerp(mTrans.rotation, mRotCur, Time.deltaTime * 5f);
	}


}
