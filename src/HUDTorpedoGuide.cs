/*
 * Draws a screen-space guide from target A to target B with Vectrosity lines and shows the
 * distance between them on a label. Awake builds the line and a 12-point circle, with width scaled
 * by screen height. Each Update projects both targets to the screen and redraws, but only while
 * the indicator container is active in the hierarchy. When B is off screen, the line ends at a
 * clamped edge point with an end marker. Otherwise it ends at the rim of a circle drawn around B.
 */
using Activate.Unity.Util;
using System;

using UnityEngine;
using Vectrosity;

public class HUDTorpedoGuide : MonoBehaviour
{
	public event Action OnRetryClick
	{
		add{ mBtnRetry.OnClick += value; }
		remove{ mBtnRetry.OnClick -= value; }
	}

	/// <summary>
	/// Shows or hides the container and both Vectrosity lines together, since the lines are not
	/// children of the container.
	/// </summary>
	public bool indicatorShow
	{
		set
		{
			mIndicatorContainer.SetActive(value);
			mCircleB.active = value;
			mLine.active = value;
		}
	}

	public bool retryShow
	{
		set{ mBtnRetry.gameObject.SetActive(value);}
	}

	#region slots

	/// <summary>
	/// Circle radius is a fraction of screen height: 0.1 on a 1080-pixel screen gives 108 pixels.
	/// </summary>
	[Header("Radius is scalar value of screen height")]
	[SerializeField]
	private float mRadiusB = 0.1f;
	
	[Header("Indicators")]
	[SpaceAttribute(10)]
	[SerializeField]
	private Transform mTargetA;
	
	[SerializeField]
	private Transform mTargetB;
	
	[SerializeField]
	private Material mLineMat;
	
	[SerializeField]
	private float mLineW;

	[SerializeField]
	private Transform mIndicatorStart;
	
	[SerializeField]
	private Transform mIndicatorEnd;

	[SerializeField]
	private tk2dTextMesh mLbl;

	[SerializeField]
	private GameObject mIndicatorContainer;

	[SerializeField]
	private tk2dUIItem mBtnRetry;
	#endregion
	#region privates
	private VectorLine mCircleB;
	private VectorLine mLine;
	private Camera mCamUI;
	#endregion

	/// <summary>
	/// Line width is also a fraction of screen height, fixed when Awake runs.
	/// </summary>
	void Awake()
	{

		float lineW = Screen.height  * mLineW;

		mCircleB = new VectorLine("IndicatorB", new Vector2[12], mLineMat, lineW);
		mLine = new VectorLine("IndicatorLine", new Vector2[2], mLineMat, lineW);


		mCamUI = tk2dCamera.Instance.GetComponent<Camera>();
	}

	/// <summary>
	/// Makes everything visible for one draw of the line and a zeroed label, then hides it again.
	/// </summary>
	public void ForceBuild()
	{

		indicatorShow = true;
		Draw(mLine);
		LblIndicatorSet(0);
		indicatorShow = false;
	}

	void Update ()
	{
		if(!mIndicatorContainer.activeInHierarchy) return;

		Camera cam = Camera.main;

		// Both points are converted to 2D screen pixels, which drops the depth value.
		Vector2 posA2d = cam.WorldToScreenPoint(mTargetA.position);
		Vector2 posB2d = cam.WorldToScreenPoint(mTargetB.position);

		Vector2 vFromAtoB = posB2d - posA2d;
		Vector2 vFromAtoBNorm = vFromAtoB.normalized;

		float scrnDistance = 0;

		float lineRadiusB = Screen.height * mRadiusB;


		mIndicatorStart.position = mCamUI.ScreenToWorldPoint(posA2d);


		Vector2[] lineP2s = mLine.points2;


		lineP2s[0] = posA2d;

		// Off-screen test uses the main camera's pixel rect.
		if(!cam.pixelRect.Contains(posB2d))
		{

			int tol = 10;

			// Pulls B to 10 pixels inside the screen edge so the end marker stays visible.
			posB2d.x = Mathf.Clamp(posB2d.x, tol, Screen.width - tol);
			posB2d.y = Mathf.Clamp(posB2d.y, tol, Screen.height - tol);

			lineP2s[1] = posB2d;
			scrnDistance = Vector2.Distance(posB2d, posA2d);
			mIndicatorEnd.gameObject.SetActive(true);
			mIndicatorEnd.position = mCamUI.ScreenToWorldPoint(lineP2s[1]);
			mCircleB.active = false;

		}
		else
		{
			// Stops the line at the circle rim: on a 1000-pixel-high screen with mRadiusB 0.1, it
			// ends 100 pixels short of B along the A-to-B direction.
			lineP2s[1] = posB2d - (vFromAtoBNorm * lineRadiusB);

			mCircleB.active = true;
			mCircleB.MakeCircle(posB2d, lineRadiusB);
			Draw(mCircleB);
			// The measured distance runs to B's centre, not to the rim where the line stops.
			scrnDistance = vFromAtoB.magnitude;
			mIndicatorEnd.gameObject.SetActive(false);
		}

		mLine.points2 = lineP2s;
		Draw(mLine);

		// Label sits at the midpoint of the measured distance, nudged 10 pixels right and then
		// 0.05 world units down.
		Vector2 lblpos = posA2d + (vFromAtoBNorm * (scrnDistance * 0.5f));  
		lblpos.x += 10;

		Vector3 toPos = mCamUI.ScreenToWorldPoint(lblpos);

		toPos.y -= 0.05f;

		mLbl.transform.position = toPos;
		LblIndicatorSet(scrnDistance);


	}

	public void LblIndicatorSet(float scrnDistance)
	{
		// World units per pixel of the orthographic UI camera: size 1 at 800 pixels gives 0.0025,
		// so 400 pixels reads "1.00m".
		float pixToUnit = mCamUI.orthographicSize * 2 / mCamUI.pixelHeight;
		mLbl.text = string.Format("{0:0.00}", scrnDistance * pixToUnit) +  "m";
	}

	void TargetOut()
	{

	}

	void Draw(VectorLine line)
	{
		line.textureScale = 1f;
		// The offset repeats from 0 to 1 five times a second, which scrolls the line texture.
		line.textureOffset = Mathf.Repeat(Time.time * 5f, 1f);
		line.Draw();
	}

}
