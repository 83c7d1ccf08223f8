using UnityEngine;

namespace Activate.Unity.Util
{
	public static class Rotation
	{
		/// <summary>
		/// 1 when target lies to the right of fwd about up, -1 to the left, 0 when in line.
		/// </summary>
		public static float AngleDir(Vector3 fwd, Vector3 target, Vector3 up)
		{
			float dir = Vector3.Dot(Vector3.Cross(fwd, target), up);

			if (dir > 0f) return 1f;
			if (dir < 0f) return -1f;
			return 0f;
		}
	}
}
