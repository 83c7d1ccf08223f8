/*
 * Draws a brief 3D tracer line from a shot origin to a jittered hit point, then hides it once its
 * display time passes and raises a hide event.
 */
using UnityEngine;
using System;
using Vectrosity;

public class BulletTracer : MonoBehaviour {
	[SerializeField]
	Material mLineMat;
	[SerializeField]
	float mSuspendDuration = 0.02f;
	[SerializeField]
	int mLineWidth = 4;
	[SerializeField]
	int mHitOffsetThreshold = 10;

	VectorLine mShooterTracer;
	float mElapsedTime;

	public event Action mOnHide;

	void Awake() {
		Vector3 startPosition = transform.position;
		// Two points are created because Shoot later overwrites indices 0 and 1.
		Vector3[] linePoints = {startPosition, startPosition + Vector3.forward * 10.0f};

		mShooterTracer = new VectorLine("BulletTracer", linePoints, mLineMat, mLineWidth, LineType.Discrete);
	}

	void Update() {
		// Hiding sets active false, so this branch and the event fire once per shot.
		if(mShooterTracer.active && mElapsedTime > mSuspendDuration) {
			mShooterTracer.active = false;

			if(this.mOnHide != null) {
				this.mOnHide();
			}
		}
		else {
			mElapsedTime += Time.deltaTime;
		}
	}

	public void Shoot(Vector3 startPos, Vector3 hitPos) {
		this.mElapsedTime = 0.0f;

		mShooterTracer.active = true;

		// Integer Range excludes its maximum: a threshold of 10 gives offsets from -10 to 9.
		hitPos.x += UnityEngine.Random.Range(-mHitOffsetThreshold, mHitOffsetThreshold);
		hitPos.y += UnityEngine.Random.Range(-mHitOffsetThreshold, mHitOffsetThreshold);
		hitPos.z -= UnityEngine.Random.Range(0.0f, mHitOffsetThreshold);

		mShooterTracer.points3 [0] = startPos;
		mShooterTracer.points3 [1] = hitPos;
		mShooterTracer.Draw3D ();
	}
}
