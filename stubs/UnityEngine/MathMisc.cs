// Stand-in for Unity's Random and LayerMask (UnityEngine): random numbers backed by System.Random, and a 32-bit layer mask.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static System.Random sRnd = new System.Random();

		public static void InitState(int seed) { sRnd = new System.Random(seed); }

		// 0..1 inclusive.
		public static float value { get { return (float)(sRnd.Next(0, 16777217) / 16777216.0); } }

		// min inclusive, max exclusive; max <= min gives min.
		public static int Range(int min, int max) { return max <= min ? min : sRnd.Next(min, max); }

		// Both ends inclusive; the ends may come in either order.
		public static float Range(float min, float max) { return min + (max - min) * value; }

		public static Vector2 insideUnitCircle
		{
			get
			{
				double ang = sRnd.NextDouble() * Math.PI * 2.0;
				double rad = Math.Sqrt(sRnd.NextDouble());
				return new Vector2((float)(Math.Cos(ang) * rad), (float)(Math.Sin(ang) * rad));
			}
		}
	}

	public struct LayerMask
	{
		int mMask;

		public int value { get { return mMask; } set { mMask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.mMask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m; m.mMask = intVal; return m; }
	}
}
