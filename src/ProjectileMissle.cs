/*
 * A missile flown by a rigidbody with gravity off and a trigger collider. One OnShoot overload
 * chooses the aim point and leads moving targets. The other launches the missile at a fixed speed
 * along a straight line and starts the smoke trail. A trigger contact on the target or misc layer
 * raises the hit event and runs the hit hook. It then returns the missile to its pool, plays the
 * impact particle and stops the smoke. The nested SmokeTrail keeps a particle system that sits in
 * a separate container following the missile every frame.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(Collider))]
public class ProjectileMissle : ProjectileBase {
	[SerializeField]
    private ParticleSystem mSmokeTrailParticle;


	protected Rigidbody mRigid;
	private SmokeTrail mTrail;


	public override UnityEngine.Vector3 velocity {
        get {
            return mRigid.velocity;
        }
        set {
            mRigid.velocity = value;
        }
    }
    #region MONO
	protected override void OnAwake () {
		mRigid = GetComponent<Rigidbody>();
		mRigid.useGravity = false;
		Collider coll = GetComponent<Collider>();
		coll.isTrigger = true;
        if (mSmokeTrailParticle != null) {
            mTrail = new SmokeTrail(mSmokeTrailParticle, this);
        }
	}

	protected override void OnShoot(Vector3 startPos, Transform target, float speed, ref Vector3 targetPos, Transform shooter) {
		// Aims at the collider's bounds center when there is one, otherwise at the transform's
		// pivot.
		targetPos = target.GetComponent<Collider>() != null ? target.GetComponent<Collider>().bounds.center : target.position;
		IMovable mov = target.GetComponent(typeof(IMovable)) as IMovable;
		if (mov != null)
		{
			float dist   = (Vector3.Distance(startPos, target.position));
			float estTime = dist / speed;
			// Leads by distance over speed; e.g. 300 units at speed 150 gives 2 seconds, so a
			// target moving at 10 is aimed 20 units ahead along its forward.
			targetPos    = targetPos + mov.transform.forward * mov.speedCur * estTime;
		}
	}

    protected override void OnShoot(Vector3 startPos, Vector3 targetPos, float speed, Transform shooter) {
		Vector3 vel    = (targetPos - startPos).normalized * speed;
		mRigid.velocity = vel; //should not be using a non kinematic rigid for this scenario
		mTransform.rotation = Quaternion.LookRotation(vel);
        Debug.DrawLine(startPos, targetPos);

		SmokeInit();
    }

    private void OnTriggerEnter(Collider col) {
        // Contacts on other layers are ignored and the missile keeps flying.
        if(!Util.LayerContains(col.gameObject.layer, mLayerTarget | mLayerMisc)) {
            return;
        }
		// Uses the point on the hit collider's bounds nearest the missile as the impact point.
		Vector3 hitPos = col.ClosestPointOnBounds(mTransform.position);
		InvokeOnHitEvent(col.gameObject, hitPos);
		// The subclass hook runs after the event and before pooling.
		OnProjectileHit(col.gameObject, hitPos);
        if(mObjectPooler != null) {
           mObjectPooler.Release(this);
        }
        ParticleShow(hitPos, velocity, mParticlePooler);
		SmokeStop();
    }

	protected void SmokeInit() {
		if (mTrail != null)
			mTrail.Init();
	}

	protected void SmokeStop() {
		if(mTrail != null)
			mTrail.Stop();
	}

	protected virtual void OnProjectileHit(GameObject hitObj, Vector3 hitPos) {
	}

	protected virtual void Update() {
		if(mTrail != null)
			mTrail.Update();
    }
    #endregion

    #region INTERNAL CLASS
    internal sealed class SmokeTrail {
        private ParticleSystem mParticle;
        private Transform mParticleTrans;
        private ProjectileMissle mProjBase;
        private Vector3 mOffset = Vector3.zero;
        private Quaternion mParticleRot;

        public SmokeTrail(ParticleSystem trail, ProjectileMissle projBase) {
            mParticle = trail;
            mParticleTrans = mParticle.transform;
            // Offset and rotation are read before the particle is moved into the container, so
            // Update can reapply them relative to the missile.
            mParticleRot = mParticleTrans.rotation;
            mOffset = mParticleTrans.localPosition;
            mProjBase = projBase;

            Util.GameObjectContainerAdd("HomingSmokeTrails", mParticleTrans, mProjBase.mTransform.parent);
        }

        public void Init() {
            mParticle.gameObject.SetActive(true);
            mParticle.Clear();
            mParticle.Play();
        }

        public void Update() {
            // Recomputes the particle's world pose from the missile's transform each frame.
            mParticleTrans.position = mProjBase.mTransform.TransformPoint(mOffset);
            mParticleTrans.rotation = mProjBase.mTransform.rotation * mParticleRot;
        }

        public void Stop() {
            // ParticleSystem.Stop halts emission and lets live particles fade; Init clears them on
            // the next launch.
            mParticle.Stop();
        }
    }
    #endregion
}
