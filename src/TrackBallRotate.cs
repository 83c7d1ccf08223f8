/*
 * Rotates an object like a trackball. Drag calls add rotation deltas to a destination rotation. A
 * swipe release sets a decaying inertia rotation that LateUpdate keeps adding each frame, and
 * LateUpdate also eases the local rotation toward the destination. Every delta passes through
 * RotationAdd, which reshapes its axis with mAxis and multiplies it onto the destination from the
 * left.
 */
using UnityEngine;

using Activate.Unity.Util;

/// <summary>
/// trakball rotation with swipe.
/// inertia effect with swipe
/// </summary>
public class TrackBallRotate : MonoBehaviour
{
    //********************************************************************************
    // PROPERTYS:
    //********************************************************************************
    public Transform    transform{get{return mTrans;}}
    public Rigidbody    body{get{return mBody;}}
	/// <summary>
	/// True while the remaining swipe inertia is over half a degree.
	/// </summary>
	public bool			isRotating{
		get{
			float ang	= Quaternion.Angle(Quaternion.identity, mRotSwipe);
			return ang	> 0.5f; 
		}
	}

    //********************************************************************************
    // VARS:
    //********************************************************************************
    [SerializeField] Vector3    mAxis   = Vector3.one;

    Vector3         mPrevDir;

    Rigidbody       mBody;
    protected Transform   mTrans;

	Quaternion		mRotSwipe;

    /// <summary>
    /// Where the local rotation is heading; LateUpdate closes part of the gap each frame.
    /// </summary>
    Quaternion      mRotDest    = Quaternion.identity;

    //********************************************************************************
    // FUNCS:
    //********************************************************************************
	//--------------------------------------------------------------------------------
	void Awake()
	{
        mBody   = GetComponent<Rigidbody>();
		mTrans  = GetComponent<Transform>();
	}

	//--------------------------------------------------------------------------------
    void OnEnable()
    {
        // Each enable starts from identity with no pending rotation or spin.
        Reset();
    }


    //--------------------------------------------------------------------------------
    virtual public void Reset()
    {
        mTrans.localRotation    = Quaternion.identity;
        mRotDest                = mTrans.localRotation;
        mRotSwipe               = Quaternion.identity;
    }



    //--------------------------------------------------------------------------------
    virtual public void TouchBegin()
    {
        mPrevDir    = Vector3.zero;
		// A new touch stops any spin. Taking the current rotation as the destination drops
		// whatever catch-up was still pending.
		mRotSwipe 	= Quaternion.identity;

        mRotDest   = mTrans.localRotation;
    }

    //--------------------------------------------------------------------------------
    virtual public void DragBegin(Quaternion rotDelta)
    {
        // Resynced as in TouchBegin, so the drag starts from where the object actually is.
        mRotDest    = mTrans.localRotation;
        RotationAdd(rotDelta);
    }

    //--------------------------------------------------------------------------------
    virtual public void Drag(Quaternion rotDelta)
    {
        RotationAdd(rotDelta);
    }

    //--------------------------------------------------------------------------------
    virtual public void DragEnd(Quaternion rotDelta)
    {
		RotationAdd(rotDelta);
	}

    //--------------------------------------------------------------------------------
    virtual public void SwipeRelease(Quaternion rotDelta, float swipeDeltaNorm)
	{
		// An identity delta means no movement, so no inertia is set.
		if(rotDelta == Quaternion.identity)
		{
			print("SWIPE BAILL");
			mRotSwipe 	= Quaternion.identity;
			return;
		}

		float ang;
		Vector3 axis;
		rotDelta.ToAngleAxis(out ang, out axis);

		// The angle comes from the swipe speed; rotDelta only supplies the axis. For example,
		// swipeDeltaNorm 0.5 gives 90 degrees.
		float angAdjust	= swipeDeltaNorm * 180/*[ang/sec]*/;

		mRotSwipe	= Quaternion.AngleAxis( angAdjust, axis);
	}

    //--------------------------------------------------------------------------------
    virtual protected void LateUpdate()
    {
        // Inertia moves toward identity by deltaTime * 1.5 each frame, for example 3% at 0.02
        // seconds. The remainder is added to the destination in the same frame, so the spin slows
        // without a fixed end.
        mRotSwipe	= Quaternion.SlerpUnclamped(mRotSwipe, Quaternion.identity, Time.deltaTime * 1.5f);
        RotationAdd(mRotSwipe);

        // For example, deltaTime 0.02 gives 0.5, halving the gap each frame. From a 0.04 second
        // frame on, the factor reaches 1 and Slerp lands on the destination.
        mTrans.localRotation    = Quaternion.Slerp(mTrans.localRotation, mRotDest, Time.deltaTime * 25);
    }


    //--------------------------------------------------------------------------------
    void    RotationAdd(Quaternion rotAdd)
    {
        float angleTmp;
        Vector3 axisTmp;
        rotAdd.ToAngleAxis(out angleTmp, out axisTmp);

        // The axis is combined with mAxis through Vector.Multiply, and the rotation is then
        // rebuilt at the original angle.
        Vector.Multiply(ref axisTmp, mAxis);
        rotAdd  = Quaternion.AngleAxis(angleTmp, axisTmp);

        // Left multiplication applies the delta in the parent's frame, since the destination is a
        // local rotation.
        mRotDest   = rotAdd * mRotDest;
    }
}
