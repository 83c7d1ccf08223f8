/*
 * Gravity-free physics bomb. On shoot it heads mostly straight down at the given speed, with small
 * random sideways and forward drift and a random pitch, and the target point is not used. When it
 * enters a trigger on a target or misc layer, it raises the hit, returns to the pool and shows
 * impact particles.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(Collider))]
[RequireComponent(typeof(Rigidbody))]
public class ProjectileBomb : ProjectileBase
{
    protected Rigidbody mRigid;

    #region Overrides
    public override Vector3 velocity
    {
        get
        {
            return mRigid.velocity;
        }
        set
        {
            mRigid.velocity = value;
        }
    }

    protected override void OnAwake()
    {
        mRigid = GetComponent<Rigidbody>();
        // With gravity off, the velocity set in Setup stays as it is unless something else changes
        // it.
        mRigid.useGravity = false;
    }

    protected override void OnShoot( Vector3 startPos, Transform target, float speed, ref Vector3 targetPos, Transform shooter )
    {
        Setup( speed, shooter );
    }

    protected override void OnShoot( Vector3 startPos, Vector3 targetPos, float speed, Transform shooter )
    {
        Setup( speed, shooter );
    }
    #endregion

    #region Private Methods
    private void Setup( float speed, Transform shooter )
    {
        // add random terraining to projectile
        Vector3 sidevelocity = (Vector3.right * UnityEngine.Random.Range(-0.1f, 0.1f));
        Vector3 hv = (Vector3.forward * UnityEngine.Random.Range(0.0f, 0.1f));
        // For example, speed 10 with a right drift of 0.05 and a forward drift of 0.08 gives the
        // world velocity (0.5, -10, 0.8).
        mRigid.velocity = (hv + Vector3.down + sidevelocity) * speed;

        Vector3 orientFwd = shooter.forward;
        orientFwd.y = 0;
        // Yaw follows the shooter's forward flattened onto the ground plane; pitch is the random
        // value times 30 degrees, between -15 and 30 degrees.
        mTransform.rotation = Quaternion.LookRotation( orientFwd ) * Quaternion.Euler( UnityEngine.Random.Range( 1.0f, -0.5f ) * 30.0f, 0, 0 );
    }
    #endregion


    #region Unity Methods
    private void OnTriggerEnter(Collider col)
    {
        // if the object layer is within the targetable layers then
        // should get hit
        if( !Util.LayerContains( col.gameObject.layer, mLayerTarget | mLayerMisc ) )
        {
            return;
        }

        // determine the hit position
        Vector3 hitPos = col.ClosestPointOnBounds( mTransform.position );

		// hitPos is the point on the other collider's bounds nearest the bomb's position.
		InvokeOnHitEvent( col.gameObject, hitPos );

        if(mObjectPooler != null)
        	mObjectPooler.Release( this );

        ParticleShow( hitPos, velocity, mParticlePooler );
    }
    #endregion
}
