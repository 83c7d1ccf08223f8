// Stand-in for 2D Toolkit's tk2dUIManager: once a frame it reads the first mouse button at Input.mousePosition, casts a
// ray from the UI camera (then the main camera) and presses/releases the tk2dUIItem on the hit collider or its parents.
// The UI's art (sizes, positions) is not written, so play/ and tests name the item a touch lands on (TouchTargetSet).
using System;
using UnityEngine;

public class tk2dUIManager : MonoBehaviour
{
	static tk2dUIManager sInstance;

	[SerializeField] Camera mUICamera;
	bool mInputEnabled = true;
	tk2dUIItem mPressed;
	int mFrameDone = -1;

	public event Action OnAnyPress;

	// The item that the touches from play/ or a test land on, as the screen would place it; null: the ray decides.
	static tk2dUIItem sTouchTarget;
	public static void TouchTargetSet(tk2dUIItem item) { sTouchTarget = item; }

	// The scene's manager; one is made when the scene has none, as every UI caller expects one.
	public static tk2dUIManager Instance
	{
		get
		{
			if (sInstance == null)
				sInstance = FindObjectOfType<tk2dUIManager>();
			if (sInstance == null)
				sInstance = new GameObject("tk2dUIManager").AddComponent<tk2dUIManager>();
			return sInstance;
		}
	}

	public Camera UICamera { get { return mUICamera; } set { mUICamera = value; } }
	public bool InputEnabled { get { return mInputEnabled; } set { mInputEnabled = value; } }

	// The item under the press still held, null when none.
	public tk2dUIItem PressedUIItem { get { InputUpdate(); return mPressed; } }

	void Awake()
	{
		if (sInstance == null)
			sInstance = this;
	}

	void Update() { InputUpdate(); }

	// Input is handled once a frame, at the first of Update or a PressedUIItem read, so callers see this frame's press
	// whatever order the scripts' Updates run in.
	void InputUpdate()
	{
		if (mFrameDone == Time.frameCount || !isActiveAndEnabled)
			return;
		mFrameDone = Time.frameCount;
		if (!mInputEnabled)
			return;
		if (Input.GetMouseButtonDown(0))
		{
			mPressed = ItemAt(Input.mousePosition);
			if (mPressed != null)
				mPressed.Press();
			OnAnyPress?.Invoke();
		}
		else if (Input.GetMouseButtonUp(0) && mPressed != null)
		{
			tk2dUIItem item = mPressed;
			mPressed = null;
			item.Release(ItemAt(Input.mousePosition) == item);
		}
	}

	Camera RayCamera()
	{
		if (mUICamera != null)
			return mUICamera;
		tk2dCamera cam = tk2dCamera.Instance;
		return cam != null ? cam.UnityCamera : null;
	}

	tk2dUIItem ItemAt(Vector3 screenPos)
	{
		if (sTouchTarget != null)
			return sTouchTarget.isActiveAndEnabled ? sTouchTarget : null;
		tk2dUIItem item = ItemAt(RayCamera(), screenPos);
		return item != null ? item : ItemAt(Camera.main, screenPos);
	}

	static tk2dUIItem ItemAt(Camera cam, Vector3 screenPos)
	{
		if (cam == null || !Physics.Raycast(cam.ScreenPointToRay(screenPos), out RaycastHit hit, cam.farClipPlane, cam.cullingMask))
			return null;
		for (Transform t = hit.collider.transform; t != null; t = t.parent)
		{
			tk2dUIItem item = t.GetComponent<tk2dUIItem>();
			if (item != null)
				return item.enabled ? item : null;
		}
		return null;
	}
}
