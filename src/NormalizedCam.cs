/*
 * Frames a set of renderers with an orthographic camera that copies a reference camera's rotation.
 * When updating is on, each frame rebuilds the combined bounds of the renderers and then places
 * the camera behind their centre. The camera is set back far enough, and its size and far plane
 * are set large enough, to take in the whole box.
 */
using UnityEngine;

// Keeps camera oriented and bound to a certain object, like for units
[RequireComponent(typeof(Camera))]
public class NormalizedCam : MonoBehaviour 
{
    [SerializeField]
    Renderer[] mRenderers;

    Transform mTrans;
    Bounds mBound;
    Camera mCam;

    [SerializeField]
    [Tooltip("Camera to orient on")]
    Transform mCamRef;

    [SerializeField]
    [Tooltip("Multiplier for orthographic size, basically adjusting the subjects size")]
    float mOrthoMult = 1;

    [SerializeField]
    Vector3 mOffset = Vector3.zero;

    [SerializeField]
    bool mUpdate = true;

    public Renderer[] renderersForCam { get { return mRenderers; } set { mRenderers = value; BoundSetup();  } }
    public Camera camera { get { return mCam; } }

    void Awake()
    {
        mTrans = GetComponent<Transform>();
        mCam = GetComponent<Camera>();
        BoundSetup();
    }

    void Update()
    {
        if (mUpdate)
        {
            BoundSetup();
            UpdateOrient();
        }
    }

    public void UpdateOrient()
    {
        mTrans.rotation = mCamRef.rotation;

        Vector3 pos = mBound.center + mOffset;
        mTrans.position = pos;

        float maxSz = BoundAxisLargestGet();
        // Backing off by the largest box side, and setting the far plane to twice that, keeps the
        // box within the clip range. For a size of (2,4,2), the camera backs off 4 and the far
        // plane is 8.
        mTrans.Translate(Vector3.back * maxSz);

        float mag = mBound.extents.magnitude;
        // The extents' magnitude is the half-diagonal of the box, 2.45 for extents (1,2,1), so the
        // view holds the box from any angle before the multiplier.
        mCam.orthographicSize = mag * mOrthoMult;
        mCam.farClipPlane = maxSz * 2;
    }

    float BoundAxisLargestGet()
    {
        float maxSz = 0;
        Vector3 sz = mBound.size;
        float[] axes = { sz.x, sz.y, sz.z };
        for (int i = 0; i < 3; i++)
        {
            if (axes[i] > maxSz)
            {
                maxSz = axes[i];
            }
        }        

        return maxSz;
    }

    void BoundSetup()
    {
        if( mRenderers.Length == 0)
        {
            return;
        }

        // The first renderer seeds the bounds, and each later one is added unless it carries the
        // ignore tag. An empty array leaves the previous bounds in place.
        mBound = mRenderers[0].bounds;
        for (int i = 1; i < mRenderers.Length; i++)
        {
            if (mRenderers[i].tag == "AVATAR_IGNORE") continue; // Ignore those that don't require to be in view

            mBound.Encapsulate(mRenderers[i].bounds);
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawWireCube(mBound.center, mBound.size);
        Gizmos.DrawSphere(mBound.center, 2);
    }
}
