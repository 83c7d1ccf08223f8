/*
 * Makes the camera trail a target each physics step. Its position eases toward an offset from the
 * target, and its rotation toward a second look-at offset; both offsets are turned by the target's
 * rotation.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CamChase : MonoBehaviour
{
    [SerializeField]
    private Transform mTarget;

    [SerializeField]
    [Tooltip("Relative offset from target")]
    Vector3 mOffsetDir;

    [SerializeField]
    private Vector3 mOffsetDirLookAt;

    private Transform mTransform;
    private Camera mCam;

    [SerializeField]
    private float mLerpSpdMove = 2;

    [SerializeField]
    private float mLerpSpdRot = 2;

    public float lerpSpdMove
    {
        get { return mLerpSpdMove; }
        set { mLerpSpdMove = value; }
    }

    void Awake()
    {
        mCam = GetComponent<Camera>();
        mTransform = mCam.transform;

    }

    void FixedUpdate()
    {
        Vector3 tmp = (mTarget.position + mTarget.rotation * mOffsetDir);
        // Covers a fixed share of the remaining gap per step, e.g. 0.02 s times speed 2 covers 4%,
        // so the motion slows near the goal.
        mTransform.position = Vector3.Lerp(mTransform.position, tmp, Time.fixedDeltaTime * mLerpSpdMove);

        // look at
        tmp = (mTarget.position + mTarget.rotation * mOffsetDirLookAt);
        Quaternion target = Quaternion.LookRotation(tmp - mTransform.position);
        mTransform.rotation = Quaternion.Lerp(mTransform.rotation, target, Time.fixedDeltaTime * mLerpSpdRot);

        // draw the look-at line
        Debug.DrawLine(mTarget.position, tmp, Color.green);
    }
}
