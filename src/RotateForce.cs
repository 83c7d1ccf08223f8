/*
 * Tilts the object about a local axis by how much a supplied force points along a reference
 * direction; UpdateForce eases toward that tilt each call, then clears the force.
 */
using UnityEngine;

public class RotateForce : MonoBehaviour
{
	private Transform mTransform;
    
    [SerializeField]
    private Vector3 mAxisRef = Vector3.right;
    [SerializeField]
    private Vector3 mAxisRot = Vector3.forward;
    [SerializeField]
    private float mRotAngMax = 90f;
    [SerializeField]
    private float mLerpSpd = 10f;
    [SerializeField]
    private float mForceMax = 50f;

    private float mCurRot;
    private Vector3 mForceDir;
    public Vector3 curForce
    {
        set { mForceDir = value; }
    }

    void Awake()
    {
        mTransform = this.GetComponent<Transform>();
    }

    public void UpdateForce()
    {
        Vector3 axisRef = mTransform.TransformDirection(mAxisRef);
        float dotVal = Vector3.Dot(axisRef, mForceDir.normalized);
        // Not clamped: a force of 25 fully along axisRef with mForceMax 50 targets -45 degrees,
        // and forces above mForceMax exceed mRotAngMax.
        float forceScale = mForceDir.magnitude / mForceMax;
        mCurRot = Mathf.Lerp(mCurRot, -dotVal * mRotAngMax * forceScale, Time.deltaTime * mLerpSpd);
        mTransform.localRotation = Quaternion.Euler(mAxisRot * mCurRot);
        // The force must be set again before every call, or the tilt eases back to zero.
        mForceDir = Vector3.zero;
    }

    public void Reset()
    {
        mCurRot = 0f;
        mTransform.localRotation = Quaternion.identity;
    }
}
