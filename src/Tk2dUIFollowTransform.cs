/*
 * Keeps a UI element over a world object. The followed position plus an offset goes through the
 * main camera to screen space, then through the tk2d camera back into UI world space, and the
 * element keeps its own z. LateUpdate repositions the element only when the target has moved more
 * than mDeltaPosUpdate since the last placement, or while the static UPDATE flag is set. When none
 * of the listed renderers is visible, the element is parked off screen instead. All instances
 * share one UI camera, taken in the first Awake.
 */
using UnityEngine;


/// <summary>
/// Use this for UI Data representation in the game
/// </summary>
public class Tk2dUIFollowTransform : MonoBehaviour
{

	//-- Fields ---------------------------------------------------
	//[ Inspector ] --------------------------------
	[SerializeField] private Transform mTransformToFollow;
	[SerializeField] private Renderer[] mRenderersFollow;

	//[ Properties ] -------------------------------
	private Transform mTransform;
	/// <summary>
	/// Static, so every instance uses the camera found by the first Awake.
	/// </summary>
	private static Camera mCamUI;

	[SerializeField] private Vector3 mOffset = Vector3.zero;
	/// <summary>
	/// Compared squared, so 2.0 means a squared distance above 4.
	/// </summary>
	[SerializeField] private float mDeltaPosUpdate = 2.0f;
	private Vector3 mPosPrev = Vector3.zero;
	/// <summary>
	/// While this is true, every instance repositions every frame. Nothing here resets it.
	/// </summary>
	public static bool UPDATE = false;


	//-- Properties ------------------------------------------------------------
	public Vector3 offset { get { return mOffset; } set { mOffset = value; } }
	public Transform transformFollowed { get { return mTransformToFollow; }}




	//-- Unity Methods ---------------------------------------------
	private void Awake()
	{
		mTransform = GetComponent<Transform>();
		if (mCamUI == null)
		{
			mCamUI = tk2dCamera.Instance.GetComponent<Camera>();
		}
	}
	private void Start()
	{
		if (mTransformToFollow == null)
		{
			return;
		}
		PosSet();
	}
	private void OnEnable()
	{
		// OnEnable runs after Awake, so mTransform is already set when PosUpdate runs.
		PosUpdate();
	}
	private void LateUpdate()
	{
		if (mTransformToFollow == null)
		{
			return;
		}
		float deltaPosSqr = (mTransformToFollow.position - mPosPrev).sqrMagnitude;
		if (deltaPosSqr > (mDeltaPosUpdate * mDeltaPosUpdate) || UPDATE)
		{
			PosUpdate();
		}
	}

	void PosUpdate()
	{
		if (IsRendererVisible())
		{
			PosSet();
		}
		else
		{
			// Parks the element off screen and keeps z. mPosPrev is not updated, so it is
			// re-checked on later frames.
			mTransform.position = new Vector3(-9000, -9000, mTransform.position.z);
		}
	}
	private bool IsRendererVisible()
	{
		// A null list counts as visible, but an empty list returns false because the loop never
		// finds a renderer.
		if (mRenderersFollow == null)
		{
			return true;
		}
		for (int i = 0; i < mRenderersFollow.Length; ++i)
		{
			Renderer rend = mRenderersFollow[i];
			if (rend != null && rend.isVisible)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Change follow object
	/// </summary>
	/// <param name="followTrans">new transform</param>
	/// <param name="offsetInWorld">new offset</param>
	public void FollowObjectSet(Transform followTrans, Renderer[] followRenderers, Vector3 offsetInWorld)
	{
		mTransformToFollow = followTrans;
		mRenderersFollow = followRenderers;
		mOffset = offsetInWorld;
		// Resetting to the origin means the next LateUpdate repositions unless the new target is
		// within the threshold of the origin.
		mPosPrev = Vector3.zero;
	}
	public void PosSet()
	{
		if (mTransform == null || mTransformToFollow == null)
		{
			return;
		}
		// Projects through the game camera and then back through the UI camera to convert between
		// the two spaces.
		Vector3 screenPos = Camera.main.WorldToScreenPoint(mTransformToFollow.position + mOffset);
		Vector3 uiWorldPos = mCamUI.ScreenToWorldPoint(screenPos);
		uiWorldPos.z = mTransform.position.z;
		mTransform.position = uiWorldPos;
		mPosPrev = mTransformToFollow.position;
	}

	/// <summary>
	/// Does the same conversion as PosSet, but without the offset or the z override.
	/// </summary>
	public Vector3 WorldToTk2dSpace(Vector3 world)
	{
		Vector3 screenPos = Camera.main.WorldToScreenPoint(world);
		Vector3 uiWorldPos = mCamUI.ScreenToWorldPoint(screenPos);
		return uiWorldPos;
	}
}
