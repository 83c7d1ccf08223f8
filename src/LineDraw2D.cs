/*
 * Draws a freehand screen-space line with Vectrosity's orthographic camera. DrawStart clears the
 * line and records the first screen point. Draw appends a point once the pointer has moved more
 * than mMinPixelMove pixels. DrawEnd clears and hides the line. When animated, Update redraws
 * every frame with a scrolling texture offset, in place of Draw redrawing.
 */
using UnityEngine;
using Vectrosity;
using System;

public class LineDraw2D : MonoBehaviour
{
	public Action<Vector2[]> mOnDrawDone;

	[SerializeField]
	private int mMaxPts = 1000;
    [Tooltip("Width is based on 1080p as target resolution")]
    [SerializeField]
	private float mLineWidth = 4f;
	[SerializeField]
	private int mMinPixelMove = 5;
	[SerializeField]
    private Material mLineMat;
	[SerializeField]
    private bool mUseEndCap;
	[SerializeField]
    private Texture2D mCapTexFront;
	[SerializeField]
    private Texture2D mCapTexBack;
	[SerializeField]
    private Material mCapMat;

    [SerializeField]
    private bool mAnimated;

	Vector2[] mLinePts;
	VectorLine mLine;
	int mLineIdx;
	Vector2 mPrevPos;
	int mSqrMinPixelMove;

	bool mCanDraw;

    float mCurTime;

    /// <summary>
    /// Returns a copy of points 0 to mLineIdx - 1, so the newest point is left out; it is null
    /// until at least two points exist.
    /// </summary>
    public Vector2[] ptsCur
    {
        get
        {
            if (mLineIdx < 1)
                return null;

            Vector2[] pts = new Vector2[mLineIdx];
            Array.Copy(mLinePts, pts, mLineIdx);

            return pts;
        }
    }

	// Use this for initialization
    void Start()
    {
		VectorLine.SetCamera(CameraClearFlags.Nothing, 
		                     useOrthographic: true);

		Camera cam = VectorLine.GetCamera();
		// Gives the Vectrosity camera the main camera's depth.
		cam.depth = Camera.main.depth;
		cam.farClipPlane = 150;

        if (mUseEndCap)
        {
            VectorLine.SetEndCap(
				"cap", 
                EndCap.Both, 
                mCapMat,
				mCapTexFront, 
				mCapTexBack
				);

			// With end caps on, the line is drawn with the cap material.
			mLineMat = mCapMat;
        }

		// Width is scaled from a 1080p reference height
		float lnWidth = Mathf.CeilToInt(mLineWidth / 1080f * Screen.height);

		mLinePts = new Vector2[mMaxPts];
		// The width passed here is the 1080p value scaled to the screen and rounded up, e.g. 4 at
		// 720 rows gives 2.67, which becomes 3.
		mLine = new VectorLine(
			"DrawnLine", 
			mLinePts, 
			mLineMat, 
			lnWidth,
			LineType.Continuous,
			Joins.Fill
			);
		mLine.textureScale = 1.0f;

        if (mUseEndCap)
            mLine.endCap = "cap";

        mSqrMinPixelMove = mMinPixelMove * mMinPixelMove;

		mLine.active = false;
    }

    void Update()
    {        
        if (mAnimated && mCanDraw && mLineIdx > 0)
        {
            mLine.textureOffset = mCurTime * 3.0f;
            mCurTime += Time.deltaTime;
            mLine.Draw();
        }
    }

	public void DrawStart(Vector2 scrnPos)
	{
        mLine.active = true;

		mLine.ZeroPoints();
        mLine.minDrawIndex = 0;
		mLine.Draw();

		mPrevPos = mLinePts[0] = scrnPos;
        mLineIdx = 0;
        mCanDraw = true;
        mCurTime = 0;
	}

	public void Draw(Vector2 scrnPos)
	{
        Vector2 curPosDiff = scrnPos - mPrevPos;
        
        if (curPosDiff.sqrMagnitude > mSqrMinPixelMove && mCanDraw)
		{
			mPrevPos = mLinePts[++mLineIdx] = scrnPos;
            // Limits drawing to the newest segment instead of the whole line.
            mLine.minDrawIndex = mLineIdx - 1;
            mLine.maxDrawIndex = mLineIdx; 
			
            if (mUseEndCap)
                mLine.drawEnd = mLineIdx;

            // Stopping at mMaxPts - 1 keeps the pre-increment from ever writing past the last
            // slot.
            if (mLineIdx >= mMaxPts -1)
                mCanDraw = false;
            
            if (!mAnimated)
                mLine.Draw();
        }
	}

	public void DrawEnd()
	{
        // Does nothing when no point beyond the start was recorded.
        if (mLineIdx == 0)
            return;
        
        mLine.ZeroPoints();
        mLine.Draw();
        mLine.active = false;
        mCanDraw = false;
    }
}
