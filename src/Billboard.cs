/*
 * Stands a camera-facing quad in for a renderer. Start builds a quad mesh as tall as the source
 * renderer's bounds times the multiplier, and as wide as that height times the camera aspect. Each
 * instance copies one static rotation, which SetLookRotation sets from the camera. It copies it on
 * enable, on becoming visible and in each frame it is visible. rendererRef and multiplier must be
 * set before Start, which reads them once.
 */
using UnityEngine;
using Activate;

public class Billboard : MonoBehaviour
{
    /// <summary>
    /// Shared by every billboard and identity until SetLookRotation runs, so quads turn parallel to
    /// the camera plane rather than toward the camera's position.
    /// </summary>
    public static Quaternion ROTATION = Quaternion.identity;

    [SerializeField]
    private Renderer mOriRenderer;

    [SerializeField]
    private Camera mOriCam;

    private Transform mTrans;
    private Renderer mRend;
    private Mesh mMesh;

    float mMultiplier = 1;

    public Renderer rendererRef { set { this.mOriRenderer = value; } }
    public Renderer renderer { get { return this.mRend; } }
    public float multiplier { set { this.mMultiplier = value; } }

    void Awake()
    {
        mTrans = GetComponent<Transform>();
        mRend = GetComponent<Renderer>();

        mMesh = new Mesh();
        GetComponent<MeshFilter>().mesh = mMesh;
    }

    void Start()
    {
        // generate a quad
        Bounds bounds = mOriRenderer.bounds;
        bounds.size *= mMultiplier;
        float halfHeight = bounds.extents.y;
        Vector3 halfSize = new Vector3(halfHeight * mOriCam.aspect, halfHeight, 0);

        // Raises the quad by half its height so its bottom edge rests at the pivot; e.g. bounds
        // height 4 with multiplier 1.5 gives a half height of 3.
        mTrans.Translate(new Vector3(0, halfSize.y, 0), Space.World);

        // make a mesh
        Vector3[] vertices = new Vector3[]{
			new Vector3(-halfSize.x, -halfSize.y, 0),
			new Vector3(-halfSize.x,  halfSize.y, 0),
			new Vector3(halfSize.x,  halfSize.y, 0),
			new Vector3(halfSize.x, -halfSize.y, 0)
			};


        int[] triangles = new int[]{ 0, 1, 2, 2, 3, 0 };

        Vector2[] uvs = new Vector2[]{
			new Vector2(0, 0),
			new Vector2(0, 1),
			new Vector2(1, 1),
			new Vector2(1, 0)
			};

        mMesh.vertices = vertices;
        mMesh.uv = uvs;
        mMesh.triangles = triangles;
    }

    void OnEnable()
    {
        LookAtCam();
    }

    void OnBecameVisible()
    {
        LookAtCam();
    }

    void Update()
    {
        if (!mRend.isVisible)
            return;
        LookAtCam();
    }

    public void LookAtCam()
    {
        mTrans.rotation = ROTATION;
    }

    public static void SetLookRotation(Transform cam)
    {
        ROTATION = Quaternion.LookRotation(cam.rotation * Vector3.forward, cam.rotation * Vector3.up);
    }
}
