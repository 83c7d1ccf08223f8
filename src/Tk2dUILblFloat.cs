/*
 * Shows a short floating label. Show activates the object, sets the text, places the optional icon
 * and puts the label at a world or UI position. A coroutine then moves it up, scales it and fades
 * it using three curves over mDuration, and deactivates the object at the end. All instances share
 * one UI camera, cached in the first Awake.
 */
using UnityEngine;
using System.Collections;

public class Tk2dUILblFloat : MonoBehaviour
{

	//-- Fields ---------------------------------------------------
	//[ Inspector ] --------------------------------
	[SerializeField] private tk2dSprite mIcon;
	[SerializeField] private float mDuration = 1.0f;
	[SerializeField] private float mScreenMoveY = 0.3f;

	[SerializeField, Space(10)] private AnimationCurve mCurveMove;
	[SerializeField] private AnimationCurve mCurveScale;
	[SerializeField] private AnimationCurve mCurveFade;

	//[ Properties ] -------------------------------
	private tk2dTextMesh mLbl;
	private Vector3 mStartPos;

	//[ Private properties ] -------------------------------
	private static Camera mCamUI;
	private Transform mTransform;





	//-- Unity Methods ----------------------------------------------------------
	void Awake()
	{
		mTransform = GetComponent<Transform>();
		mLbl = GetComponentInChildren<tk2dTextMesh>();

		// The camera is static and shared across all instances.
		if (mCamUI == null)
		{
			mCamUI = tk2dCamera.Instance.GetComponent<Camera>();
		}
	}




	//-- Methods ----------------------------------
	public void Show(string msg, Vector3 targetPos, float offsetY, bool isWorldPos = true)
	{
		// The object is activated first so that StartCoroutine can run on it.
		gameObject.SetActive(true);
		mLbl.text = msg;
		IconReposition();

		// When isWorldPos is false, targetPos is used directly as a UI position and offsetY is
		// ignored.
		Vector3 uiPos = targetPos;
		if (isWorldPos)
		{
			Vector3 screenPos = Camera.main.WorldToScreenPoint(targetPos + new Vector3(0f, offsetY, 0f));
			uiPos = mCamUI.ScreenToWorldPoint(screenPos);
		}
		uiPos.z = mTransform.position.z;
		mTransform.position = uiPos;
		mStartPos = uiPos;
		StartCoroutine(AnimateFloat());
	}
	public void Show(string msg, Vector3 targetPos, float offsetY, Color color, bool isWorldPos = true)
	{
		// Sets the tint before showing. The animation then overwrites only the alpha.
		mLbl.color = color;
		Show(msg, targetPos, offsetY, isWorldPos);
	}









	//-- Private Methods ------------------------------
	void IconReposition()
	{
		// Shifts the label left by half of (label width + icon width) and places the icon at the
		// full sum. For example, a label of 2 and an icon of 0.5 give a label x of -1.25 and an
		// icon x of 2.5.
		if (mIcon == null) return;
		float lblWidth = mLbl.GetEstimatedMeshBoundsForString(mLbl.text).size.x;
		float sizeIcon = mIcon.GetBounds().size.x;
		float offsetNeg = (lblWidth + sizeIcon) * 0.5f;

		Vector3 posLbl = mLbl.transform.localPosition;
		posLbl.x = -offsetNeg;
		mLbl.transform.localPosition = posLbl;

		Vector3 posIcon = mIcon.transform.localPosition;
		posIcon.x = (lblWidth + sizeIcon);
		mIcon.transform.localPosition = posIcon;
	}
	/// <summary>
	/// curRatio goes from 0 to 1 over mDuration seconds. An mDuration of 0 makes the rate infinite,
	/// so the loop ends after its first frame.
	/// </summary>
	IEnumerator AnimateFloat()
	{
		float curRatio = 0f;
		float velRatio = 1f / mDuration;
		while (curRatio < 1f)
		{
			float curveRatio = mCurveMove.Evaluate(curRatio);
			// The rise is measured in UI world units from the start position.
			mTransform.position = mStartPos + new Vector3(0f, (curveRatio * mScreenMoveY), 0f);

			float curveScale = mCurveScale.Evaluate(curRatio);
			mTransform.localScale = Vector3.one * curveScale;

			float fade = mCurveFade.Evaluate(curRatio);
			Color col = mLbl.color;
			// A fade value of 0 means opaque. The icon takes the label's full color, including
			// RGB.
			col.a = 1f - fade;
			if (mIcon != null)
			{
				mIcon.color = col;
			}
			mLbl.color = col;

			curRatio += velRatio * Time.smoothDeltaTime;
			yield return new WaitForEndOfFrame();
		}
		gameObject.SetActive(false);
	}

}
