using UnityEngine;

namespace Activate.Unity.Util
{
	public static class Math
	{
		/// <summary>
		/// offset turned a random angle about axis.
		/// </summary>
		public static Vector3 RandomPos(Vector3 offset, Vector3 axis)
		{
			return Quaternion.AngleAxis(Random.Range(0f, 360f), axis) * offset;
		}

		/// <summary>
		/// Where t lies between from and to, clamped to 0..1; e.g. from 0.6, to 1, t 0.8 gives 0.5.
		/// </summary>
		public static float CalcRelativeRatio(float from, float to, float t)
		{
			return Mathf.Clamp01((t - from) / (to - from));
		}

		/// <summary>
		/// A smoothed triangle wave of period 1 between 0 and 1 (0 at whole numbers, 1 halfway), as
		/// the water shader computes its waves.
		/// </summary>
		public static float SmoothCurve(float x)
		{
			float tri = Mathf.Abs((x + 0.5f - Mathf.Floor(x + 0.5f)) * 2f - 1f);
			return tri * tri * (3f - 2f * tri);
		}

		/// <summary>
		/// Even-odd test: a point on an edge may fall either way.
		/// </summary>
		public static bool IsPointInPolygon(Vector2[] poly, Vector2 pt)
		{
			bool inside = false;
			for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
			{
				if ((poly[i].y > pt.y) != (poly[j].y > pt.y) &&
					pt.x < (poly[j].x - poly[i].x) * (pt.y - poly[i].y) / (poly[j].y - poly[i].y) + poly[i].x)
				{
					inside = !inside;
				}
			}
			return inside;
		}

		public static double RoundTo1Decimal(float val)
		{
			return System.Math.Round((double)val, 1, System.MidpointRounding.AwayFromZero);
		}
	}
}
