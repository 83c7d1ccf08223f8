/*
 * Orbits the object around mTarget about the world up axis, turning its rotation along with its
 * position. Each Update moves it by mAngPerSec * smoothDeltaTime degrees, for example 45 * 0.02 =
 * 0.9. mTarget must be assigned.
 */
using UnityEngine;




public class RotateAroundTarget : MonoBehaviour
{
    //********************************************************************************
    // VARS:
    //********************************************************************************
	[SerializeField]Transform   mTarget;
    Transform   mTrans;

	[SerializeField]float mAngPerSec= 45;


    //********************************************************************************
    // FUNCS:
    //********************************************************************************
    //--------------------------------------------------------------------------------
	void    Awake()
    {
		mTrans	= GetComponent<Transform>();
    }

    //--------------------------------------------------------------------------------
    void Update()
    {
		mTrans.RotateAround(mTarget.position, Vector3.up, mAngPerSec * Time.smoothDeltaTime);
    }
}
