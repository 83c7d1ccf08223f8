/*
 * Picks a target around this object. While nothing is locked, FixedUpdate runs TargetFind every
 * mChkRate seconds. TargetFind gathers colliders on the target layers with an overlap sphere and
 * keeps the closest or furthest one that passes the optional mOnTargetEval filter. When
 * line-of-sight or facing checks are on, it sorts the candidates by distance and returns the first
 * that passes. With a locked target, FixedUpdate instead rechecks every physics step whether the
 * lock is still in range and visible. targetCurInRange exposes the result, and the lock takes
 * priority over the auto-found target.
 */
using System; // Action, Func
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;


public class TargetRangeChk : MonoBehaviour
{
    [SerializeField]
    [Tooltip("Transform container. None will be using this transform")]
    private Transform mTransform;
    [SerializeField]
    private LayerMask    mLayerTarget = -1;
    [SerializeField]
    private LayerMask    mLayerObstacles;
    [SerializeField]
    private float        mRange = 10f;
    [SerializeField]
    private float        mChkRate = 0.4f;
    [SerializeField]
    private bool         mChkClosest = true;
    [SerializeField]
    private bool         mLineOfSightChk = true;
    /// <summary>
    /// -1 switches the facing check off in TargetFind; any other value is the minimum dot product
    /// between the flat direction to a target and this object's forward.
    /// </summary>
    [Tooltip("Cos(ang); Cos(45) = 0.707")]
    [SerializeField]
    private float        mParallelness = -1;
    [SerializeField]
    private bool         mDebug = true;
    private Transform    mTargetLocked;
    /// <summary>
    /// Bounds half-diagonal scaled by 0.75, added to mRange when the lock is tested.
    /// </summary>
    private float        mTargetLockedSize;
    private Collider     mTargetLockedCollider;
    /// <summary>
    /// Only refreshed while nothing is locked; while a lock exists it is kept but not returned by
    /// targetCurInRange.
    /// </summary>
    private Transform    mTargetAutoFind;
    private bool         mTargetLockedInRange;
    /// <summary>
    /// Seconds accumulated since the last search; reset on each search and whenever the lock
    /// changes.
    /// </summary>
    private float        mTimeCur;
    // return true if this call is considered as valid target
    private Func<GameObject, bool> mOnTargetEval;
    
    public float         range
    {
        get { return mRange; }
        set { mRange = value; }
    }
    public bool          isTargetLockedInRange { get { return mTargetLockedInRange; } }
    public Transform     targetLock
    {
        get { return mTargetLocked; }
        // The target must carry a Collider, because its enabled flag is read without a check; a
        // disabled one is rejected and the lock stays null. Example: box extents (1, 1, 1) have
        // magnitude about 1.73, which gives a lock size of about 1.30.
        set 
        {
            mTargetLocked = value;
            mTimeCur = 0f;

            if( mTargetLocked == null )
            {
                mTargetLockedInRange = false;
                return;
            }

            mTargetLockedCollider = mTargetLocked.GetComponent<Collider>() ;
            if( !mTargetLockedCollider.enabled )
            {
                mTargetLocked = null;
                mTargetLockedCollider = null;
                return;
            }

            mTargetLockedSize = mTargetLockedCollider.bounds.extents.magnitude * .75f;
        }
    }

    public Transform     targetCurInRange
    {
        get 
        { 
            // While a lock is set, an out-of-range lock yields null even if an auto-found target
            // exists.
            if( mTargetLocked != null )
            {
                if( mTargetLockedInRange )
                    return mTargetLocked;
                return null;
            }

            return mTargetAutoFind;
        }
    }

    public LayerMask     layerTarget 
    { 
        get { return mLayerTarget; } 
        set { mLayerTarget = value; } 
    }
    public Transform     transformContainer { set { mTransform = value; } }
    public Func<GameObject, bool> OnTargetEval 
                         { set { mOnTargetEval = value; } }

    void Awake()
    {
        // Falls back to this object's own transform for positions and forward.
        if( mTransform == null )
            mTransform = GetComponent<Transform>();
    }

    /// <summary>
    /// The timer only grows on steps without a search. With mChkRate 0.4 and a 0.02 fixed step, a
    /// search therefore runs about every 22 steps.
    /// </summary>
    void FixedUpdate()
    {
        if( mTargetLocked == null )
        {
            if( mTimeCur > mChkRate )
            {
                mTargetAutoFind = TargetFind();
                mTimeCur = 0;
            }

            else
                mTimeCur += Time.fixedDeltaTime;
        }

        else
            TargetLockedWithinRangeEval();
    }

    public Transform     TargetFind()
    {
        return TargetFind( mRange, mTransform.position );
    }
    
    public Transform     TargetFind( float range, Vector3 pos )
    {
        Collider[] targets = Physics.OverlapSphere( pos, range, mLayerTarget.value );
        if( targets.Length == 0 )
            return null;

        //  0: Transform to be sorted
        //  1: Dist^2 
        Dictionary<Transform, float> targetsInRange = new Dictionary<Transform, float>();

        // The eval call both picks the single best target and fills targetsInRange with squared
        // distances for the sorted checks below.
        Transform    val = mChkClosest ? TargetEvalClosest( targets, targetsInRange ) 
                                       : TargetEvalFurtherest( targets, targetsInRange );
        // Returning here means the facing check is not applied while line of sight is on.
        if( mLineOfSightChk )
        {
            Transform[] targetList = SortDictionary( targetsInRange, mChkClosest );
            return LineOfSightChk( targetList );
        }
        if( mParallelness != -1 )
        {
            Transform[] targetList = SortDictionary( targetsInRange, mChkClosest );
            return ParallelnessChk( targetList, mParallelness );
        }
        return val;
    }

    /// <summary>
    /// Ascending puts the closest first and descending the furthest first; List.Sort is unstable,
    /// so equal distances keep no guaranteed order.
    /// </summary>
    Transform[]  SortDictionary( Dictionary<Transform, float> dict, bool isAscending = true )
    {
        List<KeyValuePair<Transform, float>> sortedList = new List<KeyValuePair<Transform, float>>( dict ); 
        if( isAscending )
            sortedList.Sort( CompareAsc );
        else
            sortedList.Sort( CompareDesc );

        return sortedList.Select( d => d.Key ).ToArray();
    }

    int          CompareAsc( KeyValuePair<Transform, float> a, KeyValuePair<Transform, float> b )
    {
        if( a.Value > b.Value )
            return 1;
        else if( a.Value < b.Value )
            return -1;
        else
            return 0;
    }
    int          CompareDesc( KeyValuePair<Transform, float> a, KeyValuePair<Transform, float> b )
    {
        if( a.Value > b.Value )
            return -1;
        else if( a.Value < b.Value )
            return 1;
        else
            return 0;
    }

    /// <summary>
    /// Skips this object and the locked target. Squared distances keep the same order without
    /// taking square roots.
    /// </summary>
    Transform    TargetEvalClosest( Collider[] colliders, Dictionary<Transform, float> targetsInRange )
    {
        float dist = float.PositiveInfinity;
        int idx = -1;

        for( int i = 0; i < colliders.Length; ++i )
        {
            if( colliders[i].gameObject == gameObject )
                continue;
            if( mTargetLocked != null && mTargetLocked.gameObject == colliders[i].gameObject )
                continue;
          
            if( mOnTargetEval != null )
            {
                if( !mOnTargetEval( colliders[i].gameObject ) ) // false: this call is not considered as valid target
                    continue;
            }

            Transform t = colliders[i].transform;
            float d = (t.position - mTransform.position).sqrMagnitude;

            if( d < dist )
            {
                idx = i;
                dist = d;
            }

            // A transform that appears twice among the overlap results keeps a single entry.
            targetsInRange[t] = d; 
        }

        return idx != -1 ? colliders[idx].transform : null;
    }

    /// <summary>
    /// Unlike TargetEvalClosest, the locked target is not skipped here.
    /// </summary>
    Transform    TargetEvalFurtherest( Collider[] colliders, Dictionary<Transform, float> targetsInRange )
    {
        float dist = float.NegativeInfinity;
        int idx = -1;

        for( int i = 0; i < colliders.Length; ++i )
        {
            if( colliders[i].gameObject == gameObject )
                continue;

            if( mOnTargetEval != null )
            {
                if( !mOnTargetEval( colliders[i].gameObject ) ) // false: this call is not considered as valid target
                    continue;
            }

            Transform t = colliders[i].transform;
            float d = (t.position - mTransform.position).sqrMagnitude;

            if( d > dist )
            {
                idx = i;
                dist = d;
            }

            targetsInRange[t] = d; 
        }

        return idx != -1 ? colliders[idx].transform : null;
    }

    /// <summary>
    /// Uses the first Collider on each target for its bounds centre; returns null when every
    /// candidate is obscured.
    /// </summary>
    Transform    LineOfSightChk( Transform[] sortedTargets )
    {
        for( int i = 0; i < sortedTargets.Length; ++i )
        {
            Transform t = sortedTargets[i];

            if( !IsTargetObscured( t.GetComponent<Collider>() ) )
                return t;
        }
        return null;
    }

    /// <summary>
    /// Height is dropped from the direction to the target but not from forward, so a tilted forward
    /// lowers every dot. Example: a threshold of 0.707 accepts targets within about 45 degrees of
    /// forward. A target straight above gives a zero vector and a dot of 0.
    /// </summary>
    Transform    ParallelnessChk( Transform[] sortedTargets, float parallelness )
    {
        for( int i = 0; i < sortedTargets.Length; ++i )
        {
            Transform t = sortedTargets[i];
            
            var dirToEnemy = t.position - mTransform.position;
            dirToEnemy.y = 0;
            dirToEnemy.Normalize();

            if( Vector3.Dot( mTransform.forward, dirToEnemy ) > parallelness )
                return t;
        }
        return null;
    }

    /// <summary>
    /// Drops the lock once the target's collider is disabled; otherwise refreshes the in-range
    /// flag.
    /// </summary>
    void         TargetLockedWithinRangeEval()
    {
        // NOTE: collider on taget MUST be active!
        if( !mTargetLockedCollider.enabled )
        {
            mTargetLocked = null;
            mTargetLockedInRange = false;
            mTargetLockedCollider = null;
            return;
        }
        mTargetLockedInRange = TargetWithinRangeEval( mTargetLocked, mTargetLockedSize );
    }
    
    /// <summary>
    /// Compares squared lengths, so no square root is taken. Example: mRange 10 and radius 1.3 give
    /// 11.3, squared 127.69. A target 11 units away (121) passes and then still needs a clear line
    /// when mLineOfSightChk is set.
    /// </summary>
    public bool TargetWithinRangeEval( Transform target, float targetRadius )
    {
        if( target == null )
            return false;

        Vector3 distVec = target.position - mTransform.position;
        float range = mRange + targetRadius;

        if( distVec.sqrMagnitude < range * range )
        {
            if( mLineOfSightChk )
                return !IsTargetObscured( target.GetComponent<Collider>() );
            else
                return true;
        }
        return false;
    }

    /// <summary>
    /// Same test for a bare point; the ray is aimed at the point itself.
    /// </summary>
    public bool TargetWithinRangeEval( Vector3 targetPos, float targetRadius )
    {
        Vector3 distVec = targetPos - mTransform.position;
        float range = mRange + targetRadius;

        if( distVec.sqrMagnitude < range * range )
        {
            if( mLineOfSightChk )
                return !IsTargetObscured( targetPos );
            else
                return true;
        }
        return false;
    }

    // Objects are within range of OnTriggerEnter 
    // Only check for obstacles
    public static bool IsTargetWithinRange( Vector3 myPos, Vector3 targetPos, float targetRadius, float range )
    {
        // Only distance is compared; no raycast is made. Example: range 5 and radius 1 accept
        // targets closer than 6 units.
        Vector3 distVec = targetPos - myPos;

        range += targetRadius;
        if( distVec.sqrMagnitude < range * range )
            return true;
        return false;
    }

    // param sight: center of the target for sight check
    bool IsTargetObscured( Collider targetCol )
    {
        // Aims the sight check at the collider's bounds centre.
        return IsTargetObscured( targetCol.bounds.center );
    }
    // param sight: center of the target for sight check
    bool IsTargetObscured( Vector3 targetPos )
    {
        if( mLayerObstacles.value == 0 )
            return false;

        // The ray starts at the centre of a Collider on this GameObject, not mTransform, so one
        // must be present. Its length ends at the target point, so only hits in between count, and
        // a target that is itself on an obstacle layer blocks its own check.
        Vector3 colliderCenter = GetComponent<Collider>().bounds.center;
        Vector3 targetDir = targetPos - colliderCenter;

        Ray ray = new Ray( colliderCenter, targetDir );

        RaycastHit hit;

        if( Physics.Raycast( ray, out hit, targetDir.magnitude, mLayerObstacles.value ) )
        {
            // The ray is drawn in the Scene view only when something blocks it.
            Debug.DrawRay( ray.origin, targetDir );
            return true;
        }
        return false;
    }

    /// <summary>
    /// Falls back to transform because mTransform is only filled in Awake. Red means no current
    /// target and green means one; the white sphere shows the lock size.
    /// </summary>
    void OnDrawGizmos()
    {    
        Transform t = mTransform == null ? transform : mTransform;

        if( enabled && mDebug )
        {
            Gizmos.color = targetCurInRange == null ? Color.red : Color.green;
            Gizmos.DrawWireSphere( t.position, mRange );

            if( targetLock != null )
            {
                Gizmos.color = Color.white;
                Gizmos.DrawWireSphere( targetLock.position, mTargetLockedSize );
            }
        }
    }
}
