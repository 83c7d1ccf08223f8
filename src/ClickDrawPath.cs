/*
 * Records a path traced across colliders in one layer and draws it as a 3D Vectrosity line through
 * the shared top camera. DrawBegin raycasts the first point. Draw appends points only after the
 * pointer has moved more than a minimum step, and stops once the summed length reaches mDistMax or
 * the buffer is full. DrawEnd trims the line to the drawn points and returns a copy. Every stored
 * point is raised by mYOffset, and each redraw also moves the cap transform to the last point,
 * facing along the final segment. Start must run before the drawing methods, since it builds the
 * buffer and line they all share.
 */
using UnityEngine;
using Vectrosity;
using System;

public class ClickDrawPath : MonoBehaviour
{
    /// <summary>
    /// Raised by Draw after each appended point, with the new index, the previous point and the new
    /// point.
    /// </summary>
    public Action<int, Vector3, Vector3> mOnCurPathIdxDraw;
    [SerializeField]
    float mDistMax = 100;
    [SerializeField]
    float mLineWidthUnit = 4;
    [SerializeField]
    Material mLineMat;
    [SerializeField]
    Material mCapMat;
    [SerializeField]
    LayerMask mLayer;
    [SerializeField]
    Transform mCap;
    [SerializeField]
    float mMinUnitMoveUnit = 1.0f;
    [SerializeField]
    float mYOffset = 25;

    VectorLine mLine;
    private int mMaxPts = 1000;
    Vector3[] mLinePts;
    Vector3 mPosPrev;
    int mLineIdxCur;
    float mMinUnitMoveSqr;
    bool mIsDrawing;
    float mDistCur;

    Renderer mRenderer;    

    /// <summary>
    /// Static, so every instance draws through the same camera; DrawLine makes it Vectrosity's 3D
    /// camera before each draw, and SetEndCap leaves the cap in place while it is null.
    /// </summary>
    public static Camera CAMERA_TOP;

    /// <summary>
    /// Writes the line material's _Cutoff value; writes are ignored while a drag is in progress.
    /// </summary>
    public float pathProgress01
    {
        set
        {
            if (mIsDrawing)
                return;

            mRenderer.material.SetFloat("_Cutoff", value);
        }
    }
    public bool showLine
    {
        get { return mLine.active; }
        set
        {
            if (mIsDrawing)
                return;

            if (mLine.active != value)
            {
                mLine.active = value;
                mCap.gameObject.SetActive(value);
            }
        }
    }
    public float pathDistance { get { return mDistCur; } }

    public bool isDrawing { get { return mIsDrawing; } }

    public LayerMask layer { get { return mLayer; } set { mLayer = value; } }

	// Use this for initialization
	void Start ()
	{
        // Sizes the buffer for a path of mDistMax made entirely of minimum steps, e.g. 100 / 1
        // gives 1000 points.
        mMaxPts = Mathf.CeilToInt(mDistMax / mMinUnitMoveUnit);
        
        mLinePts = new Vector3[mMaxPts];
        
        // Width is a fixed 11.5 world units, converted by Util into pixels for the top camera at
        // this object's position.
        float lineWidth = 
            Util.WorldUnitsToPixel(
                11.5f, 
                CAMERA_TOP, 
                transform.position);
        
        mLine = new VectorLine(
            "DrawnPath", 
            mLinePts, 
            mLineMat,
            lineWidth,
            LineType.Continuous,
            Joins.Fill);
        
        mLine.continuousTexture = true;
        
        // Squared so Draw can compare it with sqrMagnitude without taking a square root.
        mMinUnitMoveSqr = mMinUnitMoveUnit * mMinUnitMoveUnit;

        mRenderer = mLine.vectorObject.GetComponent<Renderer>();
        
        // mIsDrawing is still false here, so the setter does run and resets the cutoff at startup.
        pathProgress01 = 0;
        mLine.active = false;
	}

    void OnDestroy()
    {
        VectorLine.Destroy(ref mLine, gameObject);

        if (mCap != null)
            Destroy(mCap.gameObject);
    }

    /// <summary>
    /// Copies the serialized settings to another instance and gives it its own hidden clone of the
    /// cap, so two paths never move the same cap transform. The line and buffer are not copied; dst
    /// builds its own in Start.
    /// </summary>
    public void CopyFields(ClickDrawPath dst)
    {
        dst.mLayer = mLayer;
        dst.mDistMax = mDistMax;
        dst.mLineMat = mLineMat;
        dst.mCapMat = mCapMat;
        dst.mLineWidthUnit = mLineWidthUnit;
        dst.mMinUnitMoveUnit = mMinUnitMoveUnit;
        dst.mCap = GameObject.Instantiate(mCap);
        dst.mCap.gameObject.SetActive(false);
        dst.mYOffset = mYOffset;
    }

    public void DrawBegin(Vector2 scrnPos)
    {
        Ray ray = Camera.main.ScreenPointToRay(scrnPos);
        
        RaycastHit rayHit;
        if (Physics.Raycast(ray, out rayHit, Mathf.Infinity, (int)mLayer))
        {
            Vector3 startPos = rayHit.point;
            startPos.y += mYOffset;
            
            mLine.active = true;

            // Restores the full-size buffer after DrawEnd or DrawPaths has resized the line to a
            // shorter array.
            mLine.Resize(mLinePts);
            mLine.ZeroPoints();
            
            mLinePts[0] = startPos;
            mPosPrev = mLinePts[0];
            // drawEnd 0 leaves only the start point; SetEndCap skips the cap until a second point
            // exists.
            mLine.drawEnd = 0;
            mDistCur = 0;
            mLineIdxCur = 0;
            pathProgress01 = 0;

            mIsDrawing = true;

            DrawLine();
        }
    }

    public void EventCurPathIdxDrawReset()
    {
        mOnCurPathIdxDraw = null;
    }

    /// <summary>
    /// Overwrites a recorded point, adding the height offset; an index past drawEnd only logs an
    /// error, and the write still happens.
    /// </summary>
    public void SetPt(int idx, Vector3 pt)
    {
        if (idx > mLine.drawEnd)
            Debug.LogError("IDX EXCEED LAST IDX");

        pt.y += mYOffset;
        
        mLinePts[idx] = pt;
    }

    public Vector3 GetPt(int idx) { return mLinePts[idx]; }
    /// <summary>
    /// Marks idx as the last recorded point and shows one slot beyond it, the slot that EndPathSet
    /// fills.
    /// </summary>
    public void LastIdxSet(int idx)
    {
        mLineIdxCur = idx;
        
        mLine.drawEnd = mLineIdxCur + 1;
    }

    /// <summary>
    /// Previews a trailing segment from the last recorded point to the pointer without committing
    /// it. mLineIdxCur is not advanced, so the next call or Draw overwrites that slot. A ray that
    /// misses the layer ends drawing.
    /// </summary>
    public void EndPathSet(Vector2 scrnPos)
    {
        if (!mIsDrawing)
            return;

        Ray ray = Camera.main.ScreenPointToRay(scrnPos);
        RaycastHit rayHit;
        if (Physics.Raycast(ray, out rayHit, Mathf.Infinity, (int)mLayer))
        {
            Vector3 endPos = rayHit.point;
            endPos.y += mYOffset;

            int idxCur = mLineIdxCur + 1;
            if (idxCur >= mLinePts.Length)
                return;
            mLine.drawEnd = idxCur;
            mLinePts[idxCur] = endPos;
            // Important!
            DrawLine();

            Debug.DrawLine(mLinePts[mLineIdxCur], mLinePts[idxCur]);
        }
        else
        {
            mIsDrawing = false;
        }
    }

    public void Draw(Vector2 scrnPos)
    {
        if (!mIsDrawing)
            return;
        
        Ray ray = Camera.main.ScreenPointToRay(scrnPos);
        RaycastHit rayHit;
        if (Physics.Raycast(ray, out rayHit, Mathf.Infinity, (int)mLayer))
        {
            Vector3 posCur = rayHit.point;
            posCur.y += mYOffset;

            float moveSqrMag = (posCur - mPosPrev).sqrMagnitude;
            
            // The first move after DrawBegin is always accepted; later moves must exceed the
            // minimum step.
            if (mLineIdxCur == 0 || (moveSqrMag > mMinUnitMoveSqr && mIsDrawing))
            {
                // Leaves the final slot free, because the index is incremented before the write.
                if (mLineIdxCur < mMaxPts - 1)
                {
                    Vector3 diff = posCur - mLinePts[mLineIdxCur];
                    float lineDist = mDistCur;
                    lineDist += diff.magnitude;

                    // Clamps the overshoot onto the step direction. For example, with mDistMax
                    // 100, 95 already drawn and a 10-unit step, the point is placed 5 units along
                    // the step and drawing stops.
                    if (lineDist >= mDistMax)
                    {
                        float diffRemain = mDistMax - mDistCur;
                        Vector3 movePlus = mLinePts[mLineIdxCur] + diff.normalized * diffRemain;
                        posCur = movePlus;

                        mIsDrawing = false;
                    }

                    int idxCur = ++mLineIdxCur;
                    mLinePts[idxCur] = posCur;
                    mDistCur = lineDist;

                    mLine.drawEnd = mLineIdxCur;

                    DrawLine();
                    
                    if (mOnCurPathIdxDraw != null)
                        mOnCurPathIdxDraw(mLineIdxCur, mLinePts[mLineIdxCur-1], mLinePts[mLineIdxCur]);
                }
                else
                {
                    mIsDrawing = false;
                }

                mPosPrev = posCur;
            }
        }
        else
        {
            mIsDrawing = false;
        }
    }

    /// <summary>
    /// Returns null when nothing past the start point was recorded. Otherwise copies points 0
    /// through drawEnd (drawEnd 7 gives 8 points) and resizes the line to that copy, so the unused
    /// tail is no longer drawn.
    /// </summary>
    public Vector3[] DrawEnd()
    {
        if (mLineIdxCur <= 0)
            return null;

        int ptCount = mLine.drawEnd + 1;

        Vector3[] newPts = new Vector3[ptCount];

        Array.Copy(mLinePts, newPts, ptCount);
        mLine.Resize(newPts);

        DrawLine();
        
        mIsDrawing = false;
        
        return newPts;
    }

    public void DrawStop()
    {
        mIsDrawing = false;
    }

    /// <summary>
    /// Shows a supplied path. The caller's array is raised by mYOffset in place, then the line is
    /// resized to it and smoothed with MakeSpline. Arrays with fewer than two points are ignored.
    /// </summary>
    public void DrawPaths(Vector3[] pts)
    {
        if (pts.Length < 2)
            return;

        for (int ipt = 0; ipt < pts.Length; ipt++)
            pts[ipt].y += mYOffset;

        mLine.active = true;
        mLine.Resize(pts);
        mLine.MakeSpline(pts);
        mLineIdxCur = pts.Length - 1;
        pathProgress01 = 0.0f;

        DrawLine();
    }

    /// <summary>
    /// Takes the cap direction from the second-to-last drawn point to the last one.
    /// </summary>
    void SetEndCap()
    {
        if (mLine == null || mLine.drawEnd <= 0)
            return;

        Vector3 endPt = mLine.points3[mLine.drawEnd];
        Vector3 endDir = endPt - mLine.points3[mLine.drawEnd - 1];
        
        SetEndCap(endDir);
    }

    void SetEndCap(Vector3 dir)
    {
        // A zero direction is skipped, since LookRotation needs a nonzero vector.
        if (mLine == null || mLine.drawEnd <= 0 || dir == Vector3.zero)
            return;

        if (mCap != null && !mCap.gameObject.activeSelf)
            mCap.gameObject.SetActive(true);

        if (mCap != null && CAMERA_TOP != null)
        {
            Vector3 endPt = mLine.points3[mLine.drawEnd];
            mCap.position = endPt;
            mCap.rotation = Quaternion.LookRotation(dir);
        }
    }

    void DrawLine()
    {
        VectorLine.SetCamera3D(CAMERA_TOP);
        SetEndCap();
        mLine.Draw3D();
    }
}
