/*
 * Fires pooled projectiles at either a target transform or a fixed world position, stepping once
 * per physics tick. HandleShoot, called from FixedUpdate, counts time since the last shot. When
 * the shot interval has passed, it fires from the offsets in mShootPos; after a batch of shots, if
 * the cooldown is positive, it pauses until the cooldown elapses and ShootReset restarts it. With
 * no target, or when the facing check fails, it keeps counting and resets instead of firing. Each
 * projectile's hit is routed through OnProjectileHit, and a muzzle flash renderer is shown per
 * shot and hidden by FixedUpdate shortly after.
 */
using UnityEngine;
using System;

public class Shooter : MonoBehaviour
{
    #region events
    /// <summary>
    /// Raised with the object that was hit, the projectile and the hit position.
    /// </summary>
    public event Action<GameObject, ProjectileBase, Vector3> mOnProjectileHit;
    public event Action mOnShoot;
    public event Action mOnReset;
    #endregion

    #region attributes
    [SerializeField]
    protected Transform mTarget = null;
    [SerializeField]
    protected LayerMask mLayerTarget = ~0;
    [SerializeField]
    protected PoolProjectileBase mBulletPool;
    public int damage { set { mDmg = value; } }
    [SerializeField]
    protected int mDmg = 0;
    /// <summary>
    /// Setting target clears targetPos and setting targetPos clears target, so only one aim mode is
    /// active. A targetPos of Vector3.zero with no transform counts as having no target.
    /// </summary>
    public Transform target { 
        get { return mTarget; } 
        set { mTarget = value; mTargetPos = Vector3.zero; }
    }
    public Vector3 targetPos
    {
        get { return mTargetPos; }
        set { mTargetPos = value; mTarget = null; }
    }

    #region 'turret' variables
    public PoolProjectileBase poolProjectile { set { mBulletPool = value; } get { return mBulletPool; } }
    public LayerMask layerTarget { get { return mLayerTarget; } set { mLayerTarget = value; } }
    [SerializeField]
    private float mCooldown = 0;
    [SerializeField]
    private float mFrequency = 0.5f;
    public float shootRate { set { mFrequency = value; } get { return mFrequency; } }
    [SerializeField]
    protected float mSpeed = 2f;
    [SerializeField]
    protected Transform mParticleFlash;
    private float mElapsedTimeShoot = 0f;
    private float mElapsedTimeCooldown = 0f;
    [SerializeField]
    private int mShotPerBatch = 10;
    public float shotPerBatch { get { return mShotPerBatch; } }
    public float cooldown {  get { return mCooldown; } }
    private float mElapsedTimeFlash = 0f;
    private Renderer mParticleFlashRenderer = null;
    [SerializeField]
    protected Collider mCollider = null;
    private bool mIsCooldown = false;

    /// <summary>
    /// Offsets local to mTransformShooter; the base Shoot spawns one projectile per entry on each
    /// shot.
    /// </summary>
    [SerializeField]
    protected Vector3[] mShootPos = new Vector3[1];

    // for referencing (only by the children)
    [SerializeField]
    [Tooltip("Reference transform, none to use current attached gameobject")]
    protected Transform mTransform = null;
    [SerializeField]
    [Tooltip("Transform where the mShootPos is based")]
    protected Transform mTransformShooter = null;

    /// <summary>
    /// Compared against the dot product of forward and the direction to the target; for example,
    /// 0.9 requires the target to be within about 26 degrees of forward.
    /// </summary>
    [SerializeField]
    [Tooltip("Threshold to evaluate shooting when forward direction is parallel with target; -1 to ignore check")]
    private float mParallelness = -1f;

    private float mShotCount = 0;
    #endregion

    #endregion

    protected Vector3 mTargetPos = Vector3.zero;

    #region methods
    protected void Awake()
    {
        if (mTransform == null) { mTransform = GetComponent<Transform>(); }
        if (mCollider == null) { mCollider = GetComponentInChildren<Collider>(); }
        if (mParticleFlash != null)
        {
            mParticleFlashRenderer = mParticleFlash.GetComponent<Renderer>();
            // The queue is set on the shared material, so it applies to every renderer using that
            // material.
            mParticleFlashRenderer.sharedMaterial.renderQueue = 9000;
            mParticleFlashRenderer.enabled = false;
        }
        if (mTransformShooter == null) mTransformShooter = mTransform.transform;
    }

    private void OnDisable()
    {
        if (mParticleFlashRenderer != null)
        {
            mParticleFlashRenderer.enabled = false;
        }
    }

    private void FixedUpdate()
    {
        HandleShoot();
        if (mParticleFlash != null)
        {
            if (mParticleFlashRenderer.enabled)
            {
                // The flash lasts 15% of the shot interval, capped at 0.05 s: an interval of 0.5
                // gives 0.075, which is capped to 0.05, and an interval of 0.2 gives 0.03.
                float particleFlashDelay = mFrequency * 0.15f;
                if (particleFlashDelay > 0.05f) particleFlashDelay = 0.05f;
                if (mElapsedTimeFlash > particleFlashDelay)
                {
                    mParticleFlashRenderer.enabled = false;
                }
                mElapsedTimeFlash += Time.fixedDeltaTime;
            }
        }
    }

    public void ShootReset()
    {
        mIsCooldown = false;
        mShotCount = 0;
        // Setting the elapsed time to the full interval makes the next aimed step fire at once.
        mElapsedTimeShoot = mFrequency;
        if (mOnReset != null) mOnReset();
    }

    private bool IsTargetParallel()
    {
        // The exact value -1 disables the facing check.
        if (mParallelness == -1) return true;

        if (mTarget == null && mTargetPos == Vector3.zero) return false;

        Vector3 tPos = (mTarget != null) ? mTarget.position : mTargetPos;
        Vector3 dirToTarget = tPos - mTransform.position;
        dirToTarget.Normalize();

        float dotValue = Vector3.Dot(mTransform.forward, dirToTarget);
        return (dotValue >= mParallelness);
    }

    private void HandleShoot()
    {
        float dtime = Time.fixedDeltaTime;
        
        // Idle path: timers keep running, and a reset happens once the elapsed shot time reaches
        // mCooldown. With mCooldown at 0, the reset and mOnReset happen on every idle step.
        if ( ((mTarget == null && mTargetPos == Vector3.zero) || (IsTargetParallel() == false)))
        {
            mElapsedTimeShoot += dtime;
            mElapsedTimeCooldown += dtime;
            if (mElapsedTimeShoot >= mCooldown) ShootReset();
            return;
        }

        if (mIsCooldown)
        {
            if (mElapsedTimeCooldown >= mCooldown)
            {
                ShootReset();
            }
            else
            {
                mElapsedTimeCooldown += dtime;
            }
        }
        else
        {
            // shoootttt!!!.
            if (mElapsedTimeShoot >= mFrequency)
            {
                ++mShotCount;
                mElapsedTimeShoot = 0f;
                Shoot();
            }
            else
            {
                mElapsedTimeShoot += dtime;
            }

            // A batch ends only when mCooldown is positive; at zero, the shooter fires
            // continuously and mShotCount keeps growing.
            if (mCooldown > 0 && mShotCount >= mShotPerBatch)
            {
                CoolDownSet();
            }
        }
    }

    /// <summary>
    /// Restarts the cooldown timer and batch count. When the cooldown expires, ShootReset resumes
    /// firing immediately.
    /// </summary>
    private void CoolDownSet()
    {
        mIsCooldown = true;
        mElapsedTimeCooldown = 0f;
        mShotCount = 0;
    }

    /// <summary>
    /// Raises mOnShoot once, then fires every offset together, then shows the flash.
    /// </summary>
    protected virtual void Shoot()
    {
        InvokeShootCb();
        for (int i = 0; i < mShootPos.Length; ++i)
        {
            InstantiateProjectile(mShootPos[i]);
        }
        ShowFlash();
    }

    /*
     * Instantiate a projectile based in the `target` dir.
     */
    protected void InstantiateProjectile(Vector3 pos)
    {
        // spawn a bullet
        ProjectileBase bullet = mBulletPool.Claim();
        // The claimed projectile is configured with this shooter's layer mask and damage before it
        // is fired.
        bullet.layerTarget = mLayerTarget;
        bullet.damage = mDmg;
        
        // The offset is rotated into world space by the shooter transform and added to its
        // position.
        Vector3 shootPos = mTransformShooter.position + 
            mTransformShooter.TransformDirection(pos);

        // OnProjectileHit removes this subscription, so each projectile holds the handler only
        // until its first reported hit.
        bullet.OnEventHit += OnProjectileHit;
        if (mTarget != null)
        {
            // A target transform is passed to the projectile when one is set; otherwise the fixed
            // position is used.
            bullet.Shoot(shootPos, mTarget, mSpeed, mCollider, mTransform);
        }
        else
        {
            bullet.Shoot(shootPos, mTargetPos, mSpeed, mCollider, mTransform);
        }
    }

    protected void InvokeShootCb() {
        if (mOnShoot != null) mOnShoot();
    }
    
    protected void OnProjectileHit(ProjectileBase proj, GameObject target, Vector3 hitPos)
    {
        proj.OnEventHit -= OnProjectileHit;
        if (mOnProjectileHit != null)
        {
            mOnProjectileHit(target, proj, hitPos);
        }
    }

    protected void ShowFlash()
    {
        // show the flash
        if (mParticleFlash != null)
        {
            mParticleFlashRenderer.enabled = true;
            mElapsedTimeFlash = 0f;
        }
    }

    protected virtual void OnDrawGizmos()
    {
        // Falls back to the object's own transform because in the editor Awake may not have
        // assigned mTransformShooter.
        Transform tr = (mTransformShooter == null) ? transform : mTransformShooter;
        for (int i = 0; i < mShootPos.Length; ++i)
        {
            Gizmos.color = Color.yellow;
            Vector3 sPos = tr.position + tr.TransformDirection(mShootPos[i]);
            Gizmos.DrawSphere(sPos, 2f);
        }
    }
    #endregion
}
