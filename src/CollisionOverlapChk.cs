/*
 * Tracks whether the object currently overlaps anything reported by a CollisionTriggerEvent, and
 * raises mOnPlaceable with the new value each time that answer flips. The trigger-stay listener
 * sets an intersect flag, FixedUpdate clears it before each physics step, and Update turns it into
 * the placeable state. The state therefore reflects the last fixed step before the frame.
 * Placeable starts true, and no event fires until the first change.
 */
using UnityEngine;
using System;

public class CollisionOverlapChk : MonoBehaviour
{
    //********************************************************************************
    // PROPERTYS:
    //********************************************************************************
    public bool placeable{get{return mPlaceable;}}


    //********************************************************************************
    // EVENTS:
    //********************************************************************************
    public event Action<bool> mOnPlaceable;


    //********************************************************************************
    // VARS:
    //********************************************************************************
    CollisionTriggerEvent   mCollEv;

    bool    mIntersected    = false;
    bool    mPlaceable      = true;

    //********************************************************************************
    // FUNCS:
    //********************************************************************************
	//--------------------------------------------------------------------------------
	void OnDisable()
	{
        if(mCollEv != null)
        {
            mCollEv.mOnTriggerStay -= OnTriggerStayListener;
            // Dropping the reference means a re-enabled component gets no trigger reports until
            // CollisionListenerSet is called again.
            mCollEv = null;
        }
	}



    //--------------------------------------------------------------------------------
    public void CollisionListenerSet(CollisionTriggerEvent collEv)
    {
        // Passing the listener already held does nothing, which keeps the handler from being
        // subscribed twice.
        if(mCollEv == collEv) return;

        if(mCollEv != null)
        {
            mCollEv.mOnTriggerStay -= OnTriggerStayListener;
        }

        mCollEv = collEv;
        // collEv must not be null, since it is subscribed to directly.
        collEv.mOnTriggerStay += OnTriggerStayListener;

        // Evaluates at once so subscribers learn the current state without waiting for Update.
        PlaceableEval();
    }

    //--------------------------------------------------------------------------------
    void    Update()
    {
        PlaceableEval();
    }

    //--------------------------------------------------------------------------------
    void    FixedUpdate()
    {
        // Unity runs FixedUpdate before the physics step whose OnTriggerStay calls follow.
        // Clearing here and setting in the listener leaves the flag true only if something stayed
        // inside during the latest step.
        mIntersected    = false;
    }

    //--------------------------------------------------------------------------------
    void    OnTriggerStayListener(CollisionTriggerEvent myCol, Collider col, object data)
    {
        mIntersected    = true;
    }

    //--------------------------------------------------------------------------------
    void    PlaceableEval()
    {
        bool    bTmp    = mIntersected? false : true;
        if(mPlaceable != bTmp)
        {
            mPlaceable  = bTmp;

            if(mOnPlaceable != null)
            {
                mOnPlaceable(mPlaceable);
            }
        }
    }
}
