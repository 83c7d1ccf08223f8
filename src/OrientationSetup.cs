/*
 * Turns the object smoothly toward a heading. The heading comes from a target's position on the
 * horizontal plane when a target is set, and from a stored direction otherwise. Each LateUpdate
 * moves the kept heading toward that goal with the blend chosen in Awake, then writes it to the
 * transform, combined first with a base orientation if one is set. Start seeds the heading from
 * the transform's current rotation.
 */
using UnityEngine;

/// <summary>
/// lookTarget = null1  LookDir
/// </summary>
public class OrientationSetup : MonoBehaviour
{
    //********************************************************************************
    // PROPERTYS:
    //********************************************************************************
    public float        lerpSpeed{get{return mLerpSpeed;}set{mLerpSpeed = value;}}

    /// <summary>
    /// A zero vector is ignored, and the previous direction stays.
    /// </summary>
    public Vector3      lookDir{set{if(value != Vector3.zero){mLookDir = value;}}}


    public Transform    lookTarget{set{mLookTarget = value;}}

    /// <summary>
    /// When set, the final rotation is this orientation times the heading; null uses the heading
    /// alone.
    /// </summary>
    public Quaternion?  baseOrientation{set{mBaseOrientation = value;}}


    //********************************************************************************
    // VARS:
    //********************************************************************************
    delegate Quaternion QuaternionLerp(Quaternion src, Quaternion dst, float t);

    Transform   mTransform;
    Transform   mLookTarget     = null;

    [SerializeField]
    float   mLerpSpeed          = 5;
    [SerializeField]
    bool    mLerpConstant       = false;
    Vector3     mLookDir            = Vector3.forward;

    Quaternion? mBaseOrientation    = null;
    Quaternion  mHeadingCur;

    QuaternionLerp  mQuaternionLerp;


    //********************************************************************************
    // FUNCS:
    //********************************************************************************
	//--------------------------------------------------------------------------------
	void Awake()
	{
        mTransform  = GetComponent<Transform>();
        // Chosen once, so changing mLerpConstant later has no effect. With Lerp the step is a
        // blend fraction; with RotateTowards it is a cap in degrees. For example, lerpSpeed 5 at
        // 0.02 seconds gives 0.1 of the way, or at most 0.1 degree.
        mQuaternionLerp = mLerpConstant? new QuaternionLerp(Quaternion.RotateTowards) : new QuaternionLerp(Quaternion.Lerp);

	}

    void    Start()
    {
        RotationApply();
        RotationSet();
    }

    void    LateUpdate()
    {
        Vector3 dirTmp  = Vector3.zero;

        if(mLookTarget != null)
        {
            Vector3 dir = mLookTarget.position - mTransform.position;
            // Flattening keeps the heading level, so a target above or below does not tilt the
            // object. The stored direction is used as given.
            dir.y   = 0;
            dirTmp  = dir;
        }
        else
        {
            dirTmp  = mLookDir;
        }
        mHeadingCur	= mQuaternionLerp(mHeadingCur,  Quaternion.LookRotation(dirTmp), Time.deltaTime * mLerpSpeed);

        RotationSet();
    }

    void    RotationSet()
    {
        if(mBaseOrientation != null)
        {
            mTransform.rotation  = (Quaternion)mBaseOrientation * mHeadingCur;
        }
        else
        {
            mTransform.rotation  = mHeadingCur;
        }
    }

    /// <summary>
    /// Adopts the transform's current rotation as both heading and look direction, so a rotation
    /// set from outside is not blended away.
    /// </summary>
    public void    RotationApply()
    {
        mHeadingCur  = mTransform.rotation;
        mLookDir  = mTransform.forward;
    }
}
