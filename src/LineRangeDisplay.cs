using UnityEngine;
using Vectrosity;

/// <summary>
/// A component that enables and draws the unit's attack range
/// </summary>
public class LineRangeDisplay : MonoBehaviour
{
    /// <summary>
    /// Line width in world units; it is turned into pixels once, at creation, from the camera
    /// distance at that moment.
    /// </summary>
    private const int LINE_W_UNIT = 15;

    [SerializeField]
    private Material mMat;

    [SerializeField]
    private LayerMask mLayerSurface;

    [SerializeField]
    private Color mColor = Color.white;

    [SerializeField]
    protected float mRange = -1.0f;

    /// <summary>
    /// Global flag to show range display
    /// </summary>
    public static bool SHOW_LINE_RANGE = true;
    public static Camera CAMERA_TOP;

    protected VectorLine mLine;
    protected Transform mTransform;
    /// <summary>
    /// Setter for drawing color
    /// </summary>
    public Color color
    {
        set
        {
            mLine.SetColor(value);
            mColor = value;
        }
    }

    protected virtual void Start()
    {
        // A range of -1 means "not set"; the line is then created on the first Draw call that
        // supplies a range.
        if (mRange != -1.0f) LineCreate();
    }

    /// <summary>
    /// Initializes the line display
    /// </summary>
    /// <param name="range"></param>
    /// <param name="mat"></param>
    /// <param name="col"></param>
    /// <param name="layerSurface"></param>
    public void Init(float range, Material mat, Color col, LayerMask layerSurface)
    {
        mMat            = mat;
        mColor          = col;
        mRange          = range;

        mLayerSurface   = layerSurface;
    }

    private void ComponentsInit()
    {
        if (mTransform != null)
            return;

        mTransform  = GetComponent<Transform>();
    }

    /// <summary>
    /// Creates a new line for circle display
    /// </summary>
    private void LineCreate()
    {
        if (CAMERA_TOP == null)
        {
            print("NOT INITALIZED!");
            // Debug.Break pauses the editor; the code carries on past it, so a null camera still
            // reaches Vectrosity.
            Debug.Break();
        }

        if (mLine != null) return;

        if (mLayerSurface.value == 0)
        {
            Debug.LogError("LayerMask is not set!");
        }

        if (mTransform == null) ComponentsInit();

        // Gives one point per 15 world units of range, so a range of 150 gives 10 points; a range
        // under 15 gives zero points.
        int nSegments   = NumSegmentsGet(mRange);
        Vector3[] pts   = new Vector3[nSegments];
        float lineWPixel = Util.WorldUnitsToPixel(LINE_W_UNIT, CAMERA_TOP, mTransform.position);
        mLine           = new VectorLine("Range_" + name, pts, mColor, mMat, lineWPixel, LineType.Continuous, Joins.Fill);
        mLine.textureScale = 1.0f;
                
        // Draw is called only after mLine is assigned, so Draw goes on to project points rather
        // than calling back into LineCreate.
        Draw(mTransform.position, mRange);
    }

    /// <summary>
    /// Draws the range using current range
    /// </summary>
    /// <param name="pos"></param>
    public void Draw(Vector3 pos)
    {
        Draw(pos, mRange);
    }
    /// <summary>
    /// Draws a circle given the position and radius
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="range"></param>
    public void Draw(Vector3 pos, float range)
    {
        // A disabled component keeps the new range only when it was reached by another path,
        // because this early return happens before mRange is stored.
        if (range == -1.0f || !enabled) return;
        mRange              = range;

        if (mLine == null)
        {
            LineCreate();
            // The first call only creates the line; LineCreate itself performs the first draw.
            return;
        }

        Vector3[] activePts = CirclePtProject(pos, range);
        VectorLine.SetCamera3D(CAMERA_TOP);
        mLine.MakeSpline(activePts, true);
        mLine.Draw3D();

        OnDraw(activePts);
    }

    /// <summary>
    /// Draws range display on the set transform
    /// </summary>
    /// <param name="range"></param>
    public void Draw(float range)
    {
        //Create a new line if none exists yet; otherwise redraw only when the range changed
        if (mLine == null)
        {
            mRange = range;
            LineCreate();
            return;
        }

        // The range is compared for exact equality, so any change at all resizes the line and
        // projects it again.
        if (mRange != range)
        {
            mRange          = range;
            int nSegments   = NumSegmentsGet(mRange);
            mLine.Resize(nSegments);
            
            Draw(mTransform.position, mRange);
        }
    }

    void OnEnable()
    {
        ActiveSet(true);
    }

    void OnDisable()
    {
        ActiveSet(false);
    }

    /// <summary>
    /// Clean up
    /// </summary>
    void OnDestroy()
    {
        if (mLine == null)
        {
            //line wasn't created
            return;
        }

        VectorLine.Destroy(ref mLine, gameObject);
    }

    /// <summary>
    /// Toggles the line visibility
    /// </summary>
    private void ActiveSet(bool isActive)
    {
        if (mLine == null) 
        {
            return;
        }

        // Without a material, the line is never switched on.
        if (isActive && mMat == null)
            return;

        if (isActive != mLine.active)
        {
            mLine.active = isActive;
        }
    }

    /// <summary>
    /// For adjusting camera
    /// </summary>
    protected virtual void LateUpdate()
    {
        if (mLine == null) return;

        VectorLine.SetCamera3D(CAMERA_TOP);
        // Scrolls the line texture, making one full cycle every 0.2 seconds.
        mLine.textureOffset = Mathf.Repeat(Time.time * 5.0f, 1.0f);

        // Runs every frame, so the global flag overrides any earlier OnEnable or OnDisable toggle
        // while a line exists.
        ActiveSet(SHOW_LINE_RANGE);
    }

    /// <summary>
    /// Projects the 2D circlular line height to its world height
    /// </summary>
    protected Vector3[] CirclePtProject(Vector3 pos, float radius)
    {
        if (mLine == null) return null;

        // The point count comes from the line itself, so it follows the last Resize.
        int nSegments       = mLine.points3.Length;
        float stepAngle     = 360.0f / nSegments;
        float curAng        = 0.0f;

        // Rays start 2000 units above the centre, so terrain higher than that is missed.
        Vector3 newPos      = pos + new Vector3(0.0f, 2000.0f, 0.0f);
        Vector3 p           = new Vector3(0.0f, 0.0f, radius);
        Vector3[] activePts = new Vector3[nSegments];

        Vector3 startPos    = mTransform.position;
        for (int i = 0; i < nSegments; ++i)
        {
            Quaternion rot          = Quaternion.AngleAxis(curAng, Vector3.up);
            Vector3 raycastStart    = newPos + (rot * p);
            
            RaycastHit rh;
            if (Physics.Raycast(raycastStart, Vector3.down, out rh, Mathf.Infinity, mLayerSurface))
            {
                activePts[i]    = rh.point;
                // Lifted 2 units above the surface to reduce clipping into the ground.
                activePts[i].y  += 2.0f;
            }
            else
            {
                activePts[i]    = raycastStart;
                // Where no surface is hit, the point falls back to the unit's own height.
                activePts[i].y  = startPos.y;
            }

            curAng  += stepAngle;
        }

        return activePts;
    }

    /// <summary>
    /// Returns number of segments to represent in the given range
    /// </summary>
    /// <param name="range"></param>
    /// <returns></returns>
    private int NumSegmentsGet(float range)
    {
        return (int)(range * 0.06666667f); //1 segments per 15 range
    }

    /// <summary>
    /// Event when the drawing is complete
    /// </summary>
    protected virtual void OnDraw(Vector3[] projectedPts)
    {
    }
}
