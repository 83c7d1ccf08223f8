/*
 * Draws an attack range as a wedge: two straight edges from the unit out to its range, joined by
 * an arc spanning mAng degrees either side of the transform's facing. Start sizes one VectorLine
 * from mRange against LineRangeDisplay.CAMERA_TOP. ProjectArc then fills the points in order: the
 * first edge outward, the arc, then the second edge back inward. Each point is dropped onto the
 * mLayerSurface layers by a downward raycast.
 */
using UnityEngine;
using Vectrosity;

public class LineRangeDisplayArc : MonoBehaviour
{
    /// <summary>
    /// Width in world units, converted to pixels against the top camera once in Start.
    /// </summary>
    private const int LINE_W_UNIT = 10;

    [SerializeField]
    private Material mMat;

    [SerializeField]
    private LayerMask mLayerSurface;

    private Transform mTransform;
    protected VectorLine mLine;

    [SerializeField]
    private Color mColor = Color.white;

    [SerializeField]
    protected float mRange = -1.0f;

    [SerializeField]
    protected float mAng = 45.0f;

    /// <summary>
    /// Both counts are fixed at Start from mRange; the point array holds mLineSegment points per
    /// edge plus mArcSegment arc points.
    /// </summary>
    private int mLineSegment;
    private int mArcSegment;
    private Quaternion mPrevRot;

    private void Start()
    {
        mTransform              = GetComponent<Transform>();
        float lineWPixel        = Util.WorldUnitsToPixel(LINE_W_UNIT, LineRangeDisplay.CAMERA_TOP, mTransform.position);

        // A range of 500 gives ceil(10) = 10 arc points and ceil(6) = 6 points per edge, so 22
        // points in total.
        mArcSegment             = NumSegmentsGetArc(mRange);
        mLineSegment            = NumSegmentGetLine(mRange);
        Vector3[] pts           = new Vector3[mArcSegment + mLineSegment * 2];

        mLine                   = new VectorLine("Range_" + name, pts, mColor, mMat, lineWPixel, LineType.Continuous, Joins.Fill);
        mLine.textureScale      = 1.0f;

        mPrevRot                = mTransform.rotation;
        Draw(mTransform.position, mRange);
    }

    void OnEnable()
    {
        ActiveSet(true);
    }

    void OnDisable()
    {
        ActiveSet(false);
    }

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
        if (mLine == null) return;

        if (isActive != mLine.active)
        {
            mLine.active = isActive;
        }
    }

    public void Draw(Vector3 pos)
    {
        Draw(pos, mRange);
    }

    public void Draw(Vector3 pos, float range)
    {
        Vector3[] activePts = ProjectArc(pos, range);
        VectorLine.SetCamera3D(LineRangeDisplay.CAMERA_TOP);
        mLine.MakeSpline(activePts, false);
        mLine.Draw3D();
    }

    void Update()
    {
        VectorLine.SetCamera3D(LineRangeDisplay.CAMERA_TOP);
        mLine.textureOffset = Mathf.Repeat(Time.time * 5.0f, 1.0f);

        // Only a rotation triggers a redraw; moving without rotating keeps the points projected
        // earlier.
        if (mPrevRot != mTransform.rotation)
        {
            Draw(mTransform.position, mRange);
            mPrevRot = mTransform.rotation;
        }
    }

    private Vector3[] ProjectArc(Vector3 pos, float radius)
    {
        if (mLine == null) return null;

        // Rays start 2000 units above the position so they come down onto the surface from above.
        Vector3 newPos          = pos + new Vector3(0.0f, 2000.0f, 0.0f);
        Vector3 p               = new Vector3(0.0f, 0.0f, radius);
        Vector3[] activePts     = new Vector3[mArcSegment + mLineSegment * 2];

        Vector3 lineStep = LineToArcStepGet(p, -mAng, out pos);
        // Fills indices 0 to mLineSegment-1 outward from the centre, stopping one step short of
        // the -mAng edge, where the arc's first point sits.
        LineDirSetup(0, 0, activePts, newPos, lineStep);

        Vector3 lineStep2 = LineToArcStepGet(p, mAng, out pos);
        pos.y = newPos.y;
        // Offset 1 skips the +mAng edge point, which the arc's last point already covers, and
        // walks back toward the centre; the final point is mLineSegment steps, the full range,
        // from that edge.
        LineDirSetup(mLineSegment + mArcSegment, 1, activePts, pos, -lineStep2);

        // Spreads the arc points from -mAng to +mAng inclusive; with mAng 45 and 10 points, each
        // step is 90 / 9 = 10 degrees.
        float arcStep = ((mAng * 2.0f) / (mArcSegment - 1));
        float curAng = -mAng;

        Vector3 raycastStart;
        for (int i = mLineSegment; i < (mLineSegment + mArcSegment); ++i)
        {
            Quaternion rot = mTransform.rotation * Quaternion.AngleAxis(curAng, Vector3.up);
            raycastStart = newPos + (rot * p);
            RaycastPt(raycastStart, ref activePts[i]);
            curAng += arcStep;
        }

        return activePts;
    }

    /// <summary>
    /// Given the ang to rotate by, return the step value (which to be added on the position vector)
    /// to converte into line, from the arc
    /// </summary>
    /// <param name="radius"></param>
    /// <param name="ang"></param>
    /// <param name="dst"></param>
    /// <returns></returns>
    private Vector3 LineToArcStepGet(Vector3 radius, float ang, out Vector3 dst)
    {
        Quaternion rot = mTransform.rotation * Quaternion.AngleAxis(ang, Vector3.up);
        dst = mTransform.position + (rot * radius);

        Vector3 dir = dst - mTransform.position;
        dir.Normalize();

        // Each step is mRange / mLineSegment long, so mLineSegment steps span the whole range.
        return dir * (mRange / mLineSegment);
    }

    private void LineDirSetup(int startIdx, int segmentOffset, Vector3[] curPts, Vector3 start, Vector3 stepDir)
    {
        Vector3 raycastStart;

        for (int i = startIdx; i < (startIdx + mLineSegment); ++i)
        {
            raycastStart = start + ((float)(i - startIdx + segmentOffset) * stepDir);
            RaycastPt(raycastStart, ref curPts[i]);
        }
    }

    private void RaycastPt(Vector3 startRay, ref Vector3 curPt)
    {
        RaycastHit rh;
        // A hit lifts the point 2 units above the surface; a miss keeps the ray's XZ at the
        // transform's height.
        if (Physics.Raycast(startRay, Vector3.down, out rh, Mathf.Infinity, mLayerSurface))
        {
            curPt      = rh.point;
            curPt.y  += 2.0f;
        }
        else
        {
            curPt     = startRay;
            curPt.y = mTransform.position.y;
        }
    }

    private int NumSegmentGetLine(float range)
    {
        return Mathf.CeilToInt(range * 0.012f);
    }

    private int NumSegmentsGetArc(float range)
    {
        return Mathf.CeilToInt(range * 0.02f);
    }
}
