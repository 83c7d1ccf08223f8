/*
 * Adds an in-place shuffle to lists, using the random source the caller passes.
 */
using System.Collections.Generic;

namespace Activate.Unity.Util
{
	public static class ListExt
	{
		/// <summary>
		/// Shuffles in place (Fisher-Yates).
		/// </summary>
		public static void Shuffle<T>(this IList<T> list, System.Random rnd)
		{
			for (int i = list.Count - 1; i > 0; i--)
			{
				// Next(i + 1) spans 0..i, so an element may stay put.
				int j = rnd.Next(i + 1);
				T tmp = list[i];
				list[i] = list[j];
				list[j] = tmp;
			}
		}
	}
}
