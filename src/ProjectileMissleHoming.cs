/*
 * A missile that steers toward its target every frame instead of flying straight. OnShoot launches
 * it at the given speed toward the target's position and stores the target and its collider; the
 * straight-line overload does nothing. Update steers toward the collider center and limits the
 * velocity by mSpeed. If the target is gone or inactive, Update releases the missile to its pool
 * and stops the smoke.
 */
using Activate.Unity.Util;
using UnityEngine;

public class ProjectileMissleHoming : ProjectileMissle {
    [Range(0, 10)]
    [Tooltip("Steering Multiplier")]
    [SerializeField]
    private float mSteerMult = 1;
    [SerializeField]
    private float mSpeed = 75;

	[SerializeField]
	private Transform mTargetSeek;
	private Collider mColl;


	protected override void OnShoot(Vector3 startPos, Transform target, float speed, ref Vector3 targetPos, Transform shooter) {
		// With no target, the missile is only logged and not launched.
		if(target == null) {
			Debug.LogError("NO TARGET TO SEEK!");
			return;
		}
        mSpeed       = speed; //a misnomer
        Vector3 seek = target.position - startPos;
		seek.Normalize();
		mRigid.velocity = seek * mSpeed;
		mTargetSeek	= target;
		mColl = target.GetComponent<Collider>();

		mTransform.position = startPos;
		mTransform.rotation = Quaternion.LookRotation(mRigid.velocity);

		SmokeInit();
    }

    protected override void OnShoot(Vector3 startPos, Vector3 targetPos, float speed, Transform shooter) {
	}

    protected override void Update() {
		base.Update();
		if(mTargetSeek == null || !mTargetSeek.gameObject.activeSelf) {
            if(mObjectPooler != null)
                mObjectPooler.Release(this);
			SmokeStop();
            return;
        }

		Vector3 targetPos = mColl != null ? mColl.bounds.center : mTargetSeek.position;
		Vector3 desired   = (targetPos - mTransform.position).normalized * mSpeed;
		// Steering is the gap between desired and current velocity, scaled by the multiplier and
		// then applied over deltaTime.
		Vector3 steer     = (desired - mRigid.velocity) * mSteerMult;

		Vector3 vel = mRigid.velocity;
		vel += steer * Time.deltaTime;
        Vector.VectorLimit(ref vel, mSpeed);
        mRigid.velocity = vel;

		mTransform.rotation = Quaternion.LookRotation(vel);
		Debug.DrawRay(mTransform.position, vel, Color.green);
		Debug.DrawRay(mTransform.position, steer, Color.red);
    }

	protected override void OnProjectileHit(GameObject hitObj, Vector3 hitPos) {
		// Clearing the target makes the next Update take the release path and stop the smoke.
		mTargetSeek = null;
	}
}
