/*
 * Steers a torpedo with AgentSteer and OrientationSetup instead of the base projectile flight. The
 * OnShoot overrides do nothing. Reset positions the torpedo and clears its forces. The owner then
 * calls SteerDropped each frame until OnDroppedDone fires, and after that calls SteerGuide each
 * frame with a lateral input. A hit deactivates the object.
 */
using System;
using Activate.Unity.Util;
using UnityEngine;

public class Torpedo : ProjectileMissle {
	[SerializeField]
	private Transform mMdl;
	[SerializeField]
	private ParticleSystem mParticleDrop;
	[SerializeField]
	private Transform mParentTransform;
	public event System.Action OnDroppedDone;

	private StateMachine<State> mState;
	private AgentSteer mSteer;
	private OrientationSetup mOrient;
	[SerializeField]
	private float mSteerForceMax = 100f;
	private Vector3 mSteerLateral = Vector3.zero;
	private float mCurRoll;
	private SphereCollider mColl;
	public Vector3 position { get { return mSteer.transform.position; } }
	public float radius { get { return mSteer.radius; } }
	public bool colliderEnabled { set { mColl.enabled = value; } }
	protected override void OnAwake() {
		base.OnAwake();
		mSteer = GetComponent<AgentSteer>();
		mOrient = GetComponent<OrientationSetup>();
		mColl = GetComponent<SphereCollider>();
	}
	protected override void OnShoot(Vector3 startPos, Transform target, float speed, ref Vector3 targetPos, Transform shooter) {
		
	}
	protected override void OnShoot(Vector3 startPos, Vector3 targetPos, float speed, Transform shooter) {}
	public void Reset(Vector3 startPos) {
		mSteer.transform.position = startPos;
		mSteer.transform.rotation = Quaternion.identity;
		mSteer.ResetForce();
		mSteerLateral = Vector3.zero;
		SmokeInit();
	}

	public void Stop() {
		mSteer.velocity = Vector3.zero;
		mSteer.stop = true;
	}
	public bool HasPassedTarget(Vector3 target) {
		Vector3 seekDir =(target- mSteer.position).normalized;
		float dot = Vector3.Dot(mSteer.forward, seekDir);
		// A dot product below 0.25 means the target is more than about 75° off the nose. A target
		// that is far to the side or behind counts as passed.
		if (dot < 0.25f) {
			return true;
		}
		return false;
	}
	public void SteerDropped() {
		Vector3 parentPos = mParentTransform.position;
		Vector3 pos = mSteer.position;
		// Seeks the parent's x and y while aiming 1000 units further along z.
		Vector3 targetPos = new Vector3(parentPos.x, parentPos.y, pos.z + 1000f);
		Debug.DrawLine(mSteer.position, targetPos);
		Vector3 steerSeek= mSteer.SteerSeekConstant(targetPos, mSteer.speedMax * 1.5f);
		mSteer.ApplyForce(steerSeek);
		mOrient.lookDir = mSteer.velocity;
		// After this step, targetPos differs from pos only in y. The radius test therefore
		// compares the torpedo's height with the parent's, and it fires OnDroppedDone on each call
		// while that gap stays within 50.
		targetPos.x = pos.x;
		targetPos.z = pos.z;
		if (Vector.WithinRadius(pos, targetPos, 50f) && OnDroppedDone!=null) {
			OnDroppedDone();
		}
	}
	public void SteerGuide(float lateralX) {
		float dt = Time.deltaTime;
		Vector3 steerSeek = mSteer.SteerSeek(mParentTransform.position, mSteerForceMax * 0.75f);
		// Zeroing x and z keeps only the vertical part of the seek, so height tracks the parent
		// and forward thrust does the rest.
		steerSeek.x = 0f;
		steerSeek.z = 0f;
		Vector3 steerForward =mSteer.forward * mSteerForceMax * 0.5f;
		mSteer.ApplyForce(steerSeek + steerForward, mSteerForceMax);

		// Lateral input builds up along the torpedo's local right axis, scaled by frame time. It
		// is capped at the maximum force and then decays by 1.1 × dt of itself each frame.
		mSteerLateral += mSteer.transform.TransformDirection(new Vector3(lateralX, 0, 0)) 
							* mSteerForceMax* dt;
		Vector.VectorLimit(ref mSteerLateral, mSteerForceMax);
		mSteer.ApplyForce(mSteerLateral, mSteerForceMax);
		mSteerLateral -= mSteerLateral * 1.1f * dt;
		Debug.DrawRay(mSteer.position, mSteerLateral.normalized * 10000f, Color.green);
		mOrient.lookDir = mSteer.velocity;
		Vector3 dirProj = mSteer.transform.TransformDirection(Vector3.right);
		float dotProj =Vector3.Dot(dirProj, mSteer.acceleration.normalized);
		// Rolls the model against sideways acceleration. Acceleration fully to the right gives a
		// dot of 1 and a target roll of -90°, which is eased in at a rate of 10 × dt.
		mCurRoll = Mathf.Lerp(mCurRoll, -dotProj * 90f, dt * 10f);
		mMdl.localRotation = Quaternion.Euler(new Vector3(0, 0, mCurRoll));
	}

	protected override void OnProjectileHit(GameObject hitObj, Vector3 hitPos) {
		gameObject.SetActive(false);
	}
	
}
