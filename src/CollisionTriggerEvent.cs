/*
 * Forwards Unity's trigger enter, stay and exit messages as C# events. Each handler receives this
 * component, the other collider and a payload object set through data. The required Rigidbody lets
 * the GameObject receive trigger messages. Handlers are called only when at least one is
 * subscribed, and the payload is null until data is assigned.
 */
using UnityEngine;
using System;


[RequireComponent(typeof(Rigidbody))]
public class CollisionTriggerEvent : MonoBehaviour
{
    //********************************************************************************
    // PROPERTYS:
    //********************************************************************************
    public Collider     collider{get{return mColl;}}

    /// <summary>
    /// Write-only; the same object is passed to every handler of all three events until it is
    /// replaced.
    /// </summary>
    public object       data{set{mData = value;}}


    //********************************************************************************
    // EVENTS:
    //********************************************************************************
    public event Action< CollisionTriggerEvent, Collider, System.Object > mOnTriggerEnter; 
    public event Action< CollisionTriggerEvent, Collider, System.Object > mOnTriggerExit; 
    public event Action< CollisionTriggerEvent, Collider, System.Object > mOnTriggerStay; 

    //********************************************************************************
    // VARS:
    //********************************************************************************
    Collider    mColl;

    System.Object   mData;



    //********************************************************************************
    // FUNCS:
    //********************************************************************************
    //--------------------------------------------------------------------------------
	void Awake()
	{
        // Cached for the collider property; stays null if the GameObject has no Collider.
        mColl   = GetComponent<Collider>();
	}

    //--------------------------------------------------------------------------------
    void OnTriggerEnter(Collider colOther)
    {
        if(mOnTriggerEnter != null) mOnTriggerEnter(this, colOther, mData);
    }

    //--------------------------------------------------------------------------------
    void OnTriggerStay(Collider colOther)
    {
        // Unity calls this for each overlapping collider on every physics step, so subscribers may
        // get several calls per step.
        if(mOnTriggerStay != null)  mOnTriggerStay(this, colOther, mData);
    }


    //--------------------------------------------------------------------------------
    void OnTriggerExit(Collider colOther)
    {
        if(mOnTriggerExit != null)  mOnTriggerExit(this, colOther, mData);
    }
}
