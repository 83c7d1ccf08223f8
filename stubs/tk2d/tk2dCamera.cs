// Stand-in for 2D Toolkit's tk2dCamera and tk2dCameraAnchor: the UI camera is pixel perfect (one world unit per
// screen pixel, orthographic, centred on the camera); an anchor holds the camera and offset set on it.
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class tk2dCamera : MonoBehaviour
{
	static tk2dCamera sInstance;

	// The resolution the UI was laid out for; a guess, as the scene data is not written: the stand-in screen's.
	[SerializeField] int nativeResolutionWidth = Screen.width;
	[SerializeField] int nativeResolutionHeight = Screen.height;

	public static tk2dCamera Instance
	{
		get
		{
			if (sInstance == null)
				sInstance = FindObjectOfType<tk2dCamera>();
			return sInstance;
		}
	}

	public Camera UnityCamera { get { return GetComponent<Camera>(); } }
	public Camera ScreenCamera { get { return UnityCamera; } }
	public Vector2 NativeResolution { get { return new Vector2(nativeResolutionWidth, nativeResolutionHeight); } }
	public Vector2 TargetResolution { get { return new Vector2(Screen.width, Screen.height); } }

	// The visible screen in the camera's local space.
	public Rect ScreenExtents { get { return new Rect(-Screen.width * 0.5f, -Screen.height * 0.5f, Screen.width, Screen.height); } }

	void Awake()
	{
		if (sInstance == null)
			sInstance = this;
		Camera cam = UnityCamera;
		if (cam != null)
		{
			cam.orthographic = true;
			cam.orthographicSize = Screen.height * 0.5f;
		}
	}
}

public class tk2dCameraAnchor : MonoBehaviour
{
	[SerializeField] Camera mAnchorCamera;
	[SerializeField] Vector2 mAnchorOffsetPixels;

	public Camera AnchorCamera { get { return mAnchorCamera; } set { mAnchorCamera = value; } }
	public Vector2 AnchorOffsetPixels { get { return mAnchorOffsetPixels; } set { mAnchorOffsetPixels = value; } }
}
