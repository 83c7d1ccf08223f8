/*
 * Colors the progress bar by splitting 0..1 into equal segments, one for each entry of
 * mColorRange. When the value moves into a different segment, that segment's color is applied to
 * the sliced and clipped bar sprites.
 */
using UnityEngine;

/// <summary>
/// Handle color based on value
/// </summary>
[RequireComponent(typeof(tk2dUIProgressBar))]
public class Tk2dUIProgressBarExtColor : MonoBehaviour
{

	//-- Fields ---------------------------------------------------
	//[ Properties ] -------------
	private tk2dUIProgressBar mProgressBar;
	private float mSegmentRange;
	private int mSegmentCur;
	private float mPrevRatio = 1.0f;

	//[ Inspector Fields ] -------------
	[SerializeField]
	private Color[] mColorRange = new Color[] { Color.green, Color.red };


	
	//-- Unity Methods ---------------------------------------------
	private void Awake()
	{
		mProgressBar = GetComponent<tk2dUIProgressBar>();
		// With the default two colors, each segment spans 0.5.
		mSegmentRange = 1.0f / mColorRange.Length;
		// -1 never equals a bar value, so the first LateUpdate always evaluates.
		mPrevRatio = -1;
	}

	private void LateUpdate()
	{
		float ratio = mProgressBar.Value;
		if (ratio != mPrevRatio)
		{
			// With two colors, 0.3 gives segment 0 and 0.7 gives segment 1. 1.0 gives segment 2,
			// which fails the bounds check and keeps the current color.
			int segment = (int)(ratio / mSegmentRange);
			// mSegmentCur starts at 0, so a first value in segment 0 leaves the bar's existing
			// color.
			if (mSegmentCur != segment && segment < mColorRange.Length)
			{
				mSegmentCur = segment;
				Color col = mColorRange[segment];
				if (mProgressBar.slicedSpriteBar != null)
				{
					mProgressBar.slicedSpriteBar.color = col;
				}
				if (mProgressBar.clippedSpriteBar != null)
				{
					mProgressBar.clippedSpriteBar.color = col;
				}
			}
			mPrevRatio = ratio;
		}
	}
}
