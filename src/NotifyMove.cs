/*
 * Raises OnMoved with the object's IMovable component whenever the object has moved at least a set
 * distance since the last report. The component keeps itself disabled while nobody listens. Adding
 * a handler enables it and resets the reference position, and removing the last handler disables
 * it again.
 */
using UnityEngine;
using System;

public class NotifyMove : MonoBehaviour
{
	/// <summary>
	/// Resetting the reference position on subscribe keeps earlier movement from firing at once.
	/// </summary>
	public event Action<IMovable> OnMoved { add { mOnMoved += value; enabled = true; mPosPrev = mTransform.position; } remove { mOnMoved -= value; if (mOnMoved == null){ enabled = false;}} }
	public Vector3 position{get{return mTransform.position;}}

    //********************************************************************************
    // PROPERTYS:
    //********************************************************************************
	public float	minDstSqr{get{return mMinDstSqr;} set{mMinDstSqr = value;}}


    //********************************************************************************
    // VARS:
    //********************************************************************************
    Action<IMovable>    mOnMoved;
    Transform           mTransform;
    IMovable            mMovableComponent;

	/// <summary>
	/// Compared against the squared distance, so the default 100 means a move of 10 units.
	/// </summary>
	[SerializeField]float	mMinDstSqr	= 100;//10cm min dist

    Vector3             mPosPrev    = Vector3.zero;

    //********************************************************************************
    // FUNCS:
    //********************************************************************************
	//--------------------------------------------------------------------------------
	void Awake()
	{
		mTransform	= GetComponent<Transform>();
        mMovableComponent   = GetComponent(typeof(IMovable)) as IMovable;
        if(mMovableComponent == null)
        {
            Debug.LogError("Need to have IMovable interface!");
        }
        mPosPrev    = mTransform.position;
		// Stays disabled until the first subscriber enables it.
		enabled	= false;
	}

    void    Update()
    {
		// For example, a move from (0,0,0) to (6,0,8) gives 100 and fires. The reference only
		// advances when an event fires, so small moves add up until they cross the threshold.
		if(( mTransform.position - mPosPrev ).sqrMagnitude  < mMinDstSqr){return;}

        mPosPrev    = mTransform.position;
        mOnMoved(mMovableComponent);
    }
}
