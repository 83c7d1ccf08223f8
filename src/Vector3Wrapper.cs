using UnityEngine;
using Activate.Unity.Util;

/// <summary>
/// A wrapper needed in order for JSON serialization to work on Vector3
/// It will round the values to one decimal point
/// </summary>
public struct Vector3Wrapper {
	/// <summary>
	/// Stored as double so Json.NET writes the rounded values as they are.
	/// </summary>
	public double x, y, z;
	public Vector3Wrapper(Vector3 vec)
	{
		x = Activate.Unity.Util.Math.RoundTo1Decimal(vec.x);
		y = Activate.Unity.Util.Math.RoundTo1Decimal(vec.y);
		z = Activate.Unity.Util.Math.RoundTo1Decimal(vec.z);
	}

	public Vector3 ToVector3()
	{
		return new Vector3 ((float)x, (float)y, (float)z);
	}
}
