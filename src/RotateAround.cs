/*
 * Spins the object about an axis given in its own space at a steady rate in degrees per second.
 * Update scales the rate by smoothDeltaTime: 45 degrees per second with a 0.02 second step turns
 * 0.9 degrees. Since the axis is local, it turns with the object.
 */
using UnityEngine;


/// <summary>
/// mAxisLocal
/// </summary>
public class RotateAround : MonoBehaviour
{
    //********************************************************************************
    // VARS:
    //********************************************************************************
	[SerializeField]Vector3 mAxisLocal  = Vector3.up;
	[SerializeField]float  mRotSpd     = 45;//deg/sec

	Transform   mTrans;


    //********************************************************************************
    // FUNCS:
    //********************************************************************************
    //--------------------------------------------------------------------------------
    // LIFE:
    //--------------------------------------------------------------------------------
    void    Awake()
    {
		mTrans  = GetComponent<Transform>();
    }

    //--------------------------------------------------------------------------------
    void Update()
    {
        mTrans.Rotate(mAxisLocal,mRotSpd * Time.smoothDeltaTime, Space.Self);
    }
}
