/*
 * Pooled projectile base class. Shoot places the projectile and can stop it colliding with the
 * given collider. It then lets the subclass and each attached ProjectileExtension adjust the
 * target point, and finally launches through the subclass's Vector3 OnShoot. On a hit, subclasses
 * call InvokeOnHitEvent, which raises OnEventHit, applies mDamage to an IDamageable on the hit
 * object and notifies the extensions. ParticleShow plays an impact effect, either directly or from
 * a particle pool.
 */
using UnityEngine;
using System;
using Vectrosity;

public abstract class ProjectileBase : MonoBehaviour, IPooledObject<ProjectileBase>
{
    [SerializeField]
    protected PoolParticleSystem mParticlePooler;

    [Tooltip("Layers for targetable objects")]
    [SerializeField]
    protected LayerMask mLayerTarget;

    [Tooltip("Layers for non targatable objects that can be collided with projectile; like terrain, walls")]
    [SerializeField]
    protected LayerMask mLayerMisc;

    protected Transform mTransform;
    [SerializeField]
    protected float mDamage = 1.0f;
    protected ObjectPooler<ProjectileBase> mObjectPooler;

    private event Action<ProjectileBase,GameObject, Vector3> mOnHit;
	/// <summary>
	/// Removing before adding means a handler subscribed twice still runs once per hit.
	/// </summary>
	public event Action<ProjectileBase,GameObject, Vector3> OnEventHit
    {
        add
        {
            mOnHit -= value;
            mOnHit += value;
        }
        remove
        {
            mOnHit -= value;
        }
    }

    /// <summary>
    /// Filled in Awake from components on the same GameObject; extensions added later are not
    /// included.
    /// </summary>
    private ProjectileExtension[] mExts;

    #region Properties
    public abstract Vector3 velocity{ get; set; }

    public ObjectPooler<ProjectileBase> pooler
    {
        get
        {
            return mObjectPooler;
        }
        set
        {
            mObjectPooler = value;
        }
    }

    public float damage
    {
        get
        {
            return mDamage;
        }
        set
        {
            mDamage = value;
        }
    }

    public LayerMask layerTarget
    {
        get
        {
            return mLayerTarget;
        }
        set
        {
            mLayerTarget = value;
        }
    }

    /// <summary>
    /// Hides Component.transform and returns the Transform cached in Awake, so it is null until
    /// Awake has run.
    /// </summary>
    public Transform transform
    {
        get
        {
            return mTransform;
        }
    }
    #endregion


    #region Unity Methods
    private void OnEnable()
    {
        // Drops all subscribers whenever the object is enabled, so handlers from one pooled use do
        // not fire on the next; subscribe after enabling.
        mOnHit = null;
    }

    private void Awake()
    {
        mTransform = GetComponent<Transform>();
        mExts = GetComponents<ProjectileExtension>();

        // Runs after the caches are filled, so subclasses can use mTransform and the extensions in
        // OnAwake.
        OnAwake();
    }
    #endregion

    #region Protected Methods
    protected abstract void OnAwake();

    protected void InvokeOnHitEvent( GameObject hitObj, Vector3 hitPos )
    {
        // invoke the class instance event
    	if( mOnHit != null )
    	{
    		mOnHit( this, hitObj, hitPos );
    	}

        // if object implement IDamgable
        // apply damage
        IDamageable damagable = hitObj.GetComponent(typeof(IDamageable)) as IDamageable;
        if( damagable != null )
        {
            damagable.ApplyDamage( mDamage );
        }


        for( int i = 0; i < mExts.Length; ++i )
        {
            mExts[ i ].OnProjectileHit( hitObj, hitPos );
        }
    }
    #endregion

    #region Public Methods

    public void Shoot( Vector3 startPos, Transform target, float speed, Collider ignoreCol, Transform shooter )
    {
        mTransform.position = startPos;

        if( ignoreCol != null && GetComponent<Collider>() != null )
          Physics.IgnoreCollision(ignoreCol, GetComponent<Collider>() );

        // Starts from the target's position; the subclass's Transform overload may replace it, for
        // example with the collider centre, before extensions see it.
        Vector3 targetPos = target.position;

        OnShoot( startPos, target, speed, ref targetPos, shooter );

        for( int i = 0; i < mExts.Length; ++i )
        {
            mExts[ i ].OnShoot( startPos, ref targetPos );
        }

        // The order is subclass target adjustment, then extensions, then the launch using the
        // final point.
        OnShoot( startPos, targetPos, speed, shooter );
    }

    public void Shoot( Vector3 startPos, Vector3 targetPos, float speed, Collider ignoreCol, Transform shooter )
    {
        mTransform.position = startPos;

        if( ignoreCol != null && GetComponent<Collider>() != null )
            Physics.IgnoreCollision(ignoreCol, GetComponent<Collider>() );

        for( int i = 0; i < mExts.Length; ++i )
        {
            mExts[ i ].OnShoot( startPos, ref targetPos );
        }

        OnShoot( startPos, targetPos, speed, shooter );
    }

    public void ParticleShow( Vector3 hitPos, Vector3 projectileVel, ParticleSystem curParticle )
    {
        Transform pt = curParticle.transform;
        pt.position = hitPos;
        curParticle.gameObject.SetActive( true );
        curParticle.Clear();
        // Restarts the system at time zero without advancing it, so Play begins from a fresh
        // state.
        curParticle.Simulate( 0, false, true );
        curParticle.Play();
    }

    public void ParticleShow( Vector3 hitPos, Vector3 projectileVel, ObjectPooler<ParticleSystem> particlePool )
    {
        if( particlePool == null )
        {
            return;
        }

        ParticleSystem ps = particlePool.Claim();
        ParticleShow( hitPos, projectileVel, ps );

        // The claimed system is handed back to the pool along with its duration once it has been
        // positioned and started.
        particlePool.Release( ps, ps.duration );
    }
    #endregion

    #region Abstract Methods
    protected abstract void OnShoot( Vector3 startPos, Transform target, float speed, ref Vector3 targetPos, Transform shooter );
    protected abstract void OnShoot( Vector3 startPos, Vector3 targetPos, float speed, Transform shooter );
    #endregion
}
