/*
 * On impact, finds target-layer colliders within the splash radius of the hit point, skipping the
 * object hit directly. For each one, it plays the splash particle at the top-center of the
 * collider's bounds. If the object has an IDamageable, it also takes half the projectile's damage.
 */
using Activate.Unity.Util;
using UnityEngine;

public class ProjectileExtSplashDamage : ProjectileExtension {
	[SerializeField]
	private PoolParticleSystem mParticleSplash;

	[SerializeField]
	private float mSplashRadius = 100;

	public override void OnShoot(Vector3 startPos, ref Vector3 targetPos)
	{
	}

	public override void OnProjectileHit(GameObject hitObj, Vector3 hitPos)
	{
        Collider[] colls = Physics.OverlapSphere(hitPos, mSplashRadius, mProjBase.layerTarget);
        for(int c = 0, cacheLen = colls.Length; c < cacheLen; ++c) {
            // An object with several colliders in range is handled once per collider.
            GameObject gObj = colls[c].gameObject;
            if (gObj == hitObj) {
                continue;
            }

            Bounds b = colls[c].bounds;
            Vector3 additionalOffset = new Vector3(0, b.extents.y, 0);
            Vector3 particlePos = b.center + additionalOffset;
            mProjBase.ParticleShow(particlePos, mProjBase.velocity, mParticleSplash);

            IDamageable dmgComp = gObj.GetComponent(typeof(IDamageable)) as IDamageable;
            if (dmgComp != null) {
                // The cast truncates the result; e.g. damage 25 gives 12.
                uint dmg = (uint)(mProjBase.damage * 0.5f);
                dmgComp.ApplyDamage(dmg);
            }
        }
	}
}
