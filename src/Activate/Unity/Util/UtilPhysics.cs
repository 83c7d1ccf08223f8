using UnityEngine;
using Activate.Unity.Util;

namespace Activate.Unity.Util
{
	public class UtilPhysics
	{
		public UtilPhysics ()
		{
		}

		/// <summary>
		/// Raycast from the camera passed by through the screen position against the given layers
		/// </summary>
		public static bool RaycastHitEval(Camera cam, Vector2 scrnPos, LayerMask layerMask, out RaycastHit hit)
		{
			Ray ray = cam.ScreenPointToRay (scrnPos);
			return Physics.Raycast (ray, out hit, float.PositiveInfinity, layerMask.value);
		}

		/// <summary>
		/// Rejects screen points outside this camera's viewport rect before casting, so
		/// split-screen cameras only react to taps inside their own area.
		/// </summary>
		public static bool RaycastHitEvalViewPort(Camera cam, Vector2 scrnPos, LayerMask layerMask, out RaycastHit hit)
		{
			//we need to convert screen dimension to actual viewport dim
			Rect r = cam.rect;
			// Camera rect is in 0..1 fractions; e.g. x 0.5 on a 1080-wide screen starts the
			// viewport at pixel 540.
			Vector2 rP = new Vector3 (r.position.x * Screen.width, r.position.y * Screen.height);
			Vector2 rS = new Vector3 (r.size.x * Screen.width, r.size.y * Screen.height);
			r = new Rect (rP, rS);

			// hit must be assigned before the early returns because it is an out parameter.
			hit = new RaycastHit ();

			//x within
			if(scrnPos.x < r.xMin || scrnPos.x > r.xMax) return false;
			//y Within
			if(scrnPos.y < r.yMin || scrnPos.y > r.yMax) return false;

			Ray ray = cam.ScreenPointToRay (scrnPos);
			return Physics.Raycast (ray, out hit, float.PositiveInfinity, layerMask.value);
		}
	}
}
