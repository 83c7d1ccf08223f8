/*
 * Draws a rectangle outline as a five-point Vectrosity line between DrawStart and DrawEnd. When
 * animated, Update scrolls the texture and redraws every frame, so DrawRect only reshapes the
 * line; otherwise DrawRect redraws at once.
 */
using UnityEngine;
using Vectrosity;

public class LineDraw2DRect : MonoBehaviour
{
	[SerializeField]
	private float mLineWidth = 4f;
	[SerializeField]
	private Material mLineMat;

    [SerializeField]
    private bool mAnimated;

	VectorLine mLine;

	bool mCanDraw;
	float mCurTime;

	// Use this for initialization
	void Start ()
	{
		// Five points: MakeRect writes four corners plus a closing corner for a continuous line.
		mLine = new VectorLine(
			"RectLine", 
			new Vector2[5], 
			mLineMat, 
			mLineWidth, 
			LineType.Continuous,
			Joins.None
			);
	}

	// Update is called once per frame
	void Update ()
	{		
        if (mAnimated && mCanDraw)
        {
			mLine.textureScale = 1.0f;
			mLine.textureOffset = mCurTime;
			mCurTime += Time.deltaTime;
            mLine.Draw();
        }
	}

	public void DrawStart()
	{
		mLine.active = true;

		mLine.ZeroPoints();
		mLine.Draw();

		mCanDraw = true;
		mCurTime = 0.0f;
	}

	public void DrawEnd()
	{
		mLine.ZeroPoints();
		mLine.Draw();
		mLine.active = false;

		mCanDraw = false;
	}

    public void DrawRect(Rect rect)
    {
        mLine.MakeRect(rect);
        if (!mAnimated)
            mLine.Draw();
    }

    public void DrawRect(Vector2 start, Vector2 end)
    {
        mLine.MakeRect(start, end);
        if (!mAnimated)
            mLine.Draw();
    }
}
