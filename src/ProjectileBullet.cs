/*
 * Hitscan bullet. The Transform overload aims at the centre of the target collider's bounds. The
 * launch casts a ray toward the target point against the target and misc layers, and on contact it
 * raises the hit and shows particles. OnBulletHit is an empty hook that subclasses use to react to
 * a contact.
 */
using Activate.Unity.Util;
using Vectrosity;
using UnityEngine;

public class ProjectileBullet : ProjectileBase
{
    protected override void OnAwake()
    {
    }

    public override Vector3 velocity
    {
        get
        {
            // There is no moving body, so the velocity reads as zero and writes are ignored.
            return Vector3.zero;
        }
        set
        {
        }
    }

    protected override void OnShoot( Vector3 startPos, Transform target, float speed, ref Vector3 targetPos, Transform shooter )
    {
        targetPos = target.GetComponent<Collider>().bounds.center;
    }

    protected override void OnShoot( Vector3 startPos, Vector3 targetPos, float speed, Transform shooter )
    {
        // do raycast hit
        RayCastShoot( startPos, targetPos );
        mObjectPooler.Release( this );
    }

    #region Protected
    protected virtual void OnBulletHit( Vector3 startPos, Vector3 hitPos )
    {

    }

    protected void RayCastShoot(Vector3 startPos, Vector3 targetPos)
    {
        Vector3 fwd = targetPos - startPos;

        RaycastHit hit;
        // The ray has unlimited length, so it can strike something beyond targetPos along the same
        // line.
        if (Physics.Raycast(startPos, fwd, out hit, float.PositiveInfinity, mLayerTarget|mLayerMisc))
        {
            Vector3 hitPos = hit.point;
			InvokeOnHitEvent( hit.collider.gameObject, hitPos );

            ParticleShow( hitPos, fwd, mParticlePooler );
            // Called only on contact, after the hit event and particles, with the cast's start
            // point and the hit point.
            OnBulletHit( startPos, hitPos );
            Debug.DrawRay( startPos, fwd );
        }
        else
        {
            Debug.DrawRay( startPos, fwd, Color.red );

            mObjectPooler.Release( this );
        }
    }
    #endregion
}
