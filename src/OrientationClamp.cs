/*
 * Keeps the object at the world rotation it had in Awake by writing that rotation back every
 * LateUpdate, after Update code and parent movement have taken effect for the frame.
 */
using UnityEngine;

public class OrientationClamp : MonoBehaviour
{
    //********************************************************************************
    // VARS:
    //********************************************************************************
    Transform   mTrans;
    Quaternion  mRot;


    //********************************************************************************
    // FUNCS:
    //********************************************************************************
	void Awake()
	{
		mTrans  = transform;
        mRot    = mTrans.rotation;
	}

    void LateUpdate()
    {
        mTrans.rotation = mRot;
    }
}
