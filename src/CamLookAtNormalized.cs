/*
 * Frames a set of renderers each frame. The camera turns toward their combined bounds, and its FOV
 * eases toward the angle that the bounding sphere spans from the camera's current spot. MoveSteer
 * steers its position to the distance where the sphere fits that FOV.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CamLookAtNormalized : MonoBehaviour
{

    [SerializeField]
    private Renderer[] mRenderers;

    private Camera mCam;
    private Transform mTrans;
    private Bounds mBound;

    // Look at focus
    [SerializeField]
    private float mLerpSpd = 1;

    // movement steering
    [SerializeField]
    private MoveSteer mMove = new MoveSteer();

    /// <summary>
    /// A value set here is pulled back toward the fitted FOV on the next ApplyLookAt.
    /// </summary>
    public float fov { set { mCam.fieldOfView = value; } }

    void Awake()
    {
        mTrans = GetComponent<Transform>();
        mCam = GetComponent<Camera>();

    }

    void Update()
    {
        ApplyLookAt();
    }

    public void ApplyLookAt()
    {
        if (!this.enabled)
            return;

        this.BoundSetup();

        float delta = Time.deltaTime * mLerpSpd;

        // Look at
        Vector3 dir = mBound.center - mTrans.position;
        mTrans.rotation = Quaternion.Slerp(mTrans.rotation, Quaternion.LookRotation(dir), delta);

        // Align FOV to targets - apply FOV to camera
        float fov = 2 * Mathf.Atan(mBound.extents.magnitude / dir.magnitude) * Mathf.Rad2Deg;
        mCam.fieldOfView = Mathf.Lerp(mCam.fieldOfView, fov, delta);

        // Align position
        float fitScreenDist = mBound.extents.magnitude / Mathf.Sin(mCam.fieldOfView * Mathf.Deg2Rad * 0.5f);
        Vector3 destPos = mBound.center + mTrans.TransformDirection(Vector3.back * fitScreenDist);
        mTrans.position = mMove.Lerp(mTrans.position, destPos);
    }

    void BoundSetup()
    {
        // return if no renderers
        if (mRenderers.Length == 0)
            return;

        // get the bound
        mBound = mRenderers[0].bounds;
        for (int i = 1; i < mRenderers.Length; i++)
        {
            mBound.Encapsulate(mRenderers[i].bounds);
        }
    }
}
