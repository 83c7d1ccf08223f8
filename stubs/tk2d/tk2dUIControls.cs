// Stand-in for 2D Toolkit's tk2dUIProgressBar, tk2dUIScrollableArea, tk2dUITextInput and tk2dUIMask: holders of the
// values set on them; nothing is drawn.
using UnityEngine;

public class tk2dUIProgressBar : MonoBehaviour
{
	public tk2dSlicedSprite slicedSpriteBar;
	public tk2dClippedSprite clippedSpriteBar;
	[SerializeField] float mValue;

	// Fill ratio, 0..1.
	public float Value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class tk2dUIScrollableArea : MonoBehaviour
{
	[SerializeField] float mValue;
	[SerializeField] float mContentLength;
	[SerializeField] float mVisibleAreaLength = 1f;

	// Scroll position, 0 (start) .. 1 (end).
	public float Value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
	public float ContentLength { get { return mContentLength; } set { mContentLength = value; } }
	public float VisibleAreaLength { get { return mVisibleAreaLength; } set { mVisibleAreaLength = value; } }
}

public class tk2dUITextInput : MonoBehaviour
{
	[SerializeField] string mText = "";

	public string Text { get { return mText; } set { mText = value ?? ""; } }
}

public class tk2dUIMask : MonoBehaviour
{
	public Vector2 size = new Vector2(1f, 1f);

	// Rebuilds the mask's mesh at its size: nothing to build here.
	public void Build() { }
}
