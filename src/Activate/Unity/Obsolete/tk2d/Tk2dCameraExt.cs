using UnityEngine;

namespace Activate.Unity.Obsolete.tk2d
{
	public static class Tk2dCameraExt
	{
		/// <summary>
		/// Screen pixels per native pixel on each axis for a w x h screen; e.g. native 1024x768
		/// on 2048x768 gives (2, 1).
		/// </summary>
		public static Vector2 GetScaleForOverride(this tk2dCamera cam, int w, int h)
		{
			Vector2 native = cam.NativeResolution;
			return new Vector2(w / native.x, h / native.y);
		}
	}
}
