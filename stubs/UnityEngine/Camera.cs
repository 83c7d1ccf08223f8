// Stand-in for Unity's Camera (UnityEngine): settings holder with real perspective/orthographic projection for the
// world/viewport/screen conversions (screen z = distance from the camera along its forward, as Unity). Nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
	public enum TransparencySortMode { Default, Perspective, Orthographic }

	public class Camera : Behaviour
	{
		internal static readonly List<Camera> sAll = new List<Camera>();
		float mAspect = -1f;
		Matrix4x4? mCustomProj;

		public Camera() { sAll.Add(this); }

		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public RenderTexture targetTexture { get; set; }
		public TransparencySortMode transparencySortMode { get; set; }

		static bool Live(Camera c) { return c != null && c.enabled && c.gameObject != null && !c.gameObject.mIsAsset && c.gameObject.activeInHierarchy; }
		// The first enabled camera tagged MainCamera, else the first enabled camera.
		public static Camera main
		{
			// Unity returns null when no enabled camera carries the MainCamera tag, while this
			// stub falls back to any live camera.
			get
			{
				sAll.RemoveAll(c => c == null);
				return sAll.FirstOrDefault(c => Live(c) && c.CompareTag("MainCamera")) ?? sAll.FirstOrDefault(Live);
			}
		}

		int TargetWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		int TargetHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
		public Rect pixelRect
		{
			get { Rect r = rect; return new Rect(r.x * TargetWidth, r.y * TargetHeight, r.width * TargetWidth, r.height * TargetHeight); }
			set { rect = new Rect(value.x / TargetWidth, value.y / TargetHeight, value.width / TargetWidth, value.height / TargetHeight); }
		}
		public int pixelWidth { get { return (int)pixelRect.width; } }
		public int pixelHeight { get { return (int)pixelRect.height; } }
		public float aspect
		{
			get { return mAspect > 0f ? mAspect : pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; }
			set { mAspect = value; }
		}

		Matrix4x4 worldToCameraMatrix
		{
			get { return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse; }
		}
		Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }
		// From fieldOfView/orthographicSize, aspect and the clip planes, unless one was set.
		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (mCustomProj.HasValue)
					return mCustomProj.Value;
				if (!orthographic)
					return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
				float w = orthographicSize * aspect;
				return Matrix4x4.Ortho(-w, w, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane);
			}
			set { mCustomProj = value; }
		}
		public void ResetProjectionMatrix() { mCustomProj = null; }

		// Viewport z is the distance in front of the camera (camera space looks down -z).
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 c = worldToCameraMatrix.MultiplyPoint3x4(position);
			Vector4 clip = projectionMatrix * new Vector4(c.x, c.y, c.z, 1f);
			if (clip.w == 0f)
				return new Vector3(0.5f, 0.5f, -c.z);
			return new Vector3(0.5f + 0.5f * clip.x / clip.w, 0.5f + 0.5f * clip.y / clip.w, -c.z);
		}
		// The point at distance z in front of the camera on the line through the viewport point.
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Matrix4x4 inv = projectionMatrix.inverse;
			float nx = 2f * position.x - 1f, ny = 2f * position.y - 1f;
			Vector3 a = inv.MultiplyPoint(new Vector3(nx, ny, -1f));
			Vector3 b = inv.MultiplyPoint(new Vector3(nx, ny, 1f));
			float t = b.z != a.z ? (-position.z - a.z) / (b.z - a.z) : 0f;
			return cameraToWorldMatrix.MultiplyPoint3x4(a + (b - a) * t);
		}
		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.width != 0f ? (position.x - r.x) / r.width : 0f, r.height != 0f ? (position.y - r.y) / r.height : 0f, position.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

		// The ray starts on the near plane, as Unity's.
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 far = ViewportToWorldPoint(new Vector3(position.x, position.y, farClipPlane));
			return new Ray(origin, far - origin);
		}
		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }

		/// <summary>
		/// Nothing is drawn here, while Unity's Render draws the camera's view into its target.
		/// </summary>
		public void Render() { }
	}
}
