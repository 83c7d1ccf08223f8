using UnityEngine;
using System;
using System.Collections;
using System.Globalization;
using Activate.Unity.Util;

/// <summary>
/// Small helpers shared across the game: labels, timed coroutines, layers, bounds and assets.
/// </summary>
public static class Util
{
	/// <summary>
	/// Thousands separated, e.g. 1234567 gives "1,234,567".
	/// </summary>
	public static string StrNumberFormat(int val)
	{
		return val.ToString("N0", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// The callback gets the elapsed seconds once a frame; the last call gets exactly dur.
	/// </summary>
	public static IEnumerator ExecuteWithDuration(float dur, Action<float> OnTimeCb)
	{
		return UtilCoroutine.ExecuteWithDuration(dur, (t, done) => OnTimeCb(t));
	}

	public static IEnumerator ExecuteWithDuration(float dur, Action<float, object[]> OnTimeCb, params object[] param)
	{
		return UtilCoroutine.ExecuteWithDuration(dur, (t, done, p) => OnTimeCb(t, p), param);
	}

	/// <summary>
	/// The callback gets the ratio 0..1 of dur once a frame and stops the loop by returning false.
	/// </summary>
	public static IEnumerator ExecuteWithDurationBreak(float dur, Func<float, object[], bool> OnTimeCb, params object[] param)
	{
		float elapsedTime = 0;

		while (elapsedTime < dur)
		{
			elapsedTime += Time.deltaTime;

			if (!OnTimeCb(Mathf.Clamp01(elapsedTime / dur), param))
				yield break;

			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Screen pixels covered by a length of units, seen through cam at worldPos.
	/// </summary>
	public static float WorldUnitsToPixel(float units, Camera cam, Vector3 worldPos)
	{
		Vector3 a = cam.WorldToScreenPoint(worldPos);
		Vector3 b = cam.WorldToScreenPoint(worldPos + cam.transform.right * units);
		return new Vector2(b.x - a.x, b.y - a.y).magnitude;
	}

	public static bool LayerContains(int layer, int mask)
	{
		return (mask & (1 << layer)) != 0;
	}

	public static bool LayerMaskEval(GameObject obj, LayerMask mask)
	{
		return LayerContains(obj.layer, mask.value);
	}

	/// <summary>
	/// The index of the lowest layer in the mask; an empty mask gives the default layer 0.
	/// </summary>
	public static int LayerValueToIdx(LayerMask mask)
	{
		for (int i = 0; i < 32; i++)
		{
			if (LayerContains(i, mask.value))
				return i;
		}
		return 0;
	}

	/// <summary>
	/// The bounds enclosing every renderer; empty bounds at the origin when there are none.
	/// </summary>
	public static Bounds BoundsGet(Renderer[] rends)
	{
		if (rends == null || rends.Length == 0)
			return new Bounds(Vector3.zero, Vector3.zero);

		Bounds bounds = rends[0].bounds;
		for (int i = 1; i < rends.Length; i++)
			bounds.Encapsulate(rends[i].bounds);
		return bounds;
	}

	/// <summary>
	/// Moves child under the container named name, found under parent (or at the root when parent
	/// is null) and created there when missing.
	/// </summary>
	public static void GameObjectContainerAdd(string name, Transform child, Transform parent)
	{
		Transform container = null;
		if (parent != null)
		{
			container = parent.Find(name);
		}
		else
		{
			GameObject found = GameObject.Find(name);
			if (found != null) container = found.transform;
		}

		if (container == null)
		{
			container = new GameObject(name).transform;
			container.parent = parent;
		}

		child.parent = container;
	}

	/// <summary>
	/// A 1x1 texture of a single colour.
	/// </summary>
	public static Texture2D TextureCreate(Color col, TextureFormat format)
	{
		Texture2D tex = new Texture2D(1, 1, format, false);
		tex.SetPixel(0, 0, col);
		tex.Apply();
		return tex;
	}

	public static void VertexColorSet(Color col, Mesh mesh)
	{
		Color[] cols = new Color[mesh.vertexCount];
		for (int i = 0; i < cols.Length; i++)
			cols[i] = col;
		mesh.colors = cols;
	}

	/// <summary>
	/// The next index, back to 0 past maxIdx.
	/// </summary>
	public static int IncrementWrap(this int idx, int maxIdx)
	{
		return idx >= maxIdx ? 0 : idx + 1;
	}
}
