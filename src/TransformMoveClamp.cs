/*
 * Provides a point-mass mover. ApplyForce and MoveTo add to an acceleration capped at
 * mSteerForceMax. UpdateForce, called once per frame by the owner, integrates velocity capped at
 * mSpdMax, moves the transform, and clamps each axis inside mBounds. It then applies linear drag
 * and clears the acceleration. Forces for a frame must be applied before that frame's UpdateForce.
 * The bounds centre is used directly with world positions.
 */
using Activate.Unity.Util;
using UnityEngine;

public class TransformMoveClamp : MonoBehaviour {
	[SerializeField]
	private float mSteerForceMax = 100f;
	[SerializeField]
	private Bounds mBounds;
	private Transform mTrans;
	[SerializeField]
	private float mSpdMax = 100f;
	[SerializeField]
	private float mDrag = 0.5f;
	private bool mClampPos = true;
	private Vector3 mAccelCur;
	private Vector3 mVelCur;
	/// <summary>
	/// Caches the Transform in Awake and hides Component.transform. It is null before Awake runs.
	/// </summary>
	public new Transform transform { get { return mTrans; } }
	public float speedMax { get { return mSpdMax; } }
	public bool clampPos { set { mClampPos = value; } }
	public Vector3 velCur { get { return mVelCur; } }
	public Vector3 accelCur { get { return mAccelCur; } }
	public Vector3 center { get { return mBounds.center; }
		set { mBounds.center = value; }
	}
	void Awake() {
		mTrans = GetComponent<Transform>();
	}
	public void UpdateForce() {
		mVelCur += mAccelCur * Time.deltaTime;
		Vector.VectorLimit(ref mVelCur, mSpdMax);
		Vector3 pos = mTrans.position;
		pos += mVelCur * Time.deltaTime;
		if (mClampPos) {
			Vector3 sz = mBounds.extents;
			Vector3 center = mBounds.center;

			ClampAxis(ref pos.x, center.x, sz.x, ref mVelCur.x);
			ClampAxis(ref pos.y, center.y, sz.y, ref mVelCur.y);
			ClampAxis(ref pos.z, center.z, sz.z, ref mVelCur.z);
		}
		mTrans.position = pos;
		// Drag has magnitude mDrag × dt against the motion. With mDrag 0.5 and dt 0.02, the drag
		// is 0.01, so a speed of 0.005 is set to zero rather than reversed.
		Vector3 drag = -mVelCur.normalized * mDrag * Time.deltaTime;
		if (drag.sqrMagnitude > mVelCur.sqrMagnitude) {
			mVelCur = Vector3.zero;
		} else {
			mVelCur += drag;
		}
		// Clearing the acceleration makes forces last for one update only.
		mAccelCur = Vector3.zero;
	}
	private void ClampAxis(ref float curV, float center, float sz, ref float velCur ) {
		float min = center - sz; float max = center + sz;
		// An axis at or past an edge snaps to the edge and loses its velocity on that axis. With
		// centre 0 and extent 5, a position of 6 becomes 5 with velocity 0.
		if (curV<=min) {
			curV = min;
			velCur = 0;
		} else if (curV>=max) {
			curV = max;
			velCur = 0;
		}
	}
	//Rand
	public Vector3 RandPosBound() {
		Vector3 randPos;
		randPos = new Vector3();
		Vector3 sz = mBounds.extents;
		randPos.x = Random.Range(-sz.x, sz.x);
		randPos.y = Random.Range(-sz.y, sz.y);
		randPos.z = Random.Range(-sz.z, sz.z);
		return mBounds.center+randPos;
	}
	//Force
	public void ApplyForce(Vector3 force) {
		mAccelCur += force;
		Vector.VectorLimit(ref mAccelCur, mSteerForceMax);
	}
	public void MoveTo(Vector3 targetPos) {
		Vector3 vecToTarget = targetPos - mTrans.position;
		// The desired velocity equals the whole offset to the target. For a target 10 units ahead
		// and a velocity of 3 toward it, the force is 7 toward it, limited by the force cap.
		Vector3 deltaVel = vecToTarget - mVelCur;
		Debug.DrawLine(mTrans.position, targetPos, Color.cyan);
		// When the current speed exceeds the remaining distance, all velocity is cancelled to
		// brake instead.
		if (mVelCur.sqrMagnitude > vecToTarget.sqrMagnitude) {
			deltaVel = -mVelCur;
		}
		ApplyForce(deltaVel);
	}
	public void Reset() {
		mVelCur = Vector3.zero;
		mAccelCur = Vector3.zero;
	}
	void OnDrawGizmos() {
		//　矩形　　位置　　サイズ
		Gizmos.DrawWireCube(mBounds.center, mBounds.size);
		Gizmos.DrawSphere(mBounds.center, 1.0f);
	}
}
