/*
 * Static vector helpers for projecting points onto lines, side tests, length limits and
 * squared-distance radius checks, which avoid square roots.
 */
using UnityEngine;

namespace Activate.Unity.Util
{
	public static class Vector
	{
		/// <summary>
		/// Projects C onto the line from A toward B. With A at the origin, B at (10,0,0) and C at
		/// (4,3,0), the result is (4,0,0). When padding is above -1 the result is held to the
		/// segment: a point behind A gives A moved padding away from B, and one past B is capped at
		/// length AB plus padding.
		/// </summary>
		public static Vector3 VectorNormalPtGet (Vector3 ptC, Vector3 ptA, Vector3 ptB, float padding=0) //LINE AB
		{
			Vector3 AC = ptC - ptA;
			Vector3 AB = ptB - ptA;

			float oMagAB = AB.magnitude;

			AB.Normalize ();

			float d = Vector3.Dot (AC, AB);

			AB *= d;

			if (padding > -1)
			{
				if (d<0)
				{
					return ptA + (AB.normalized * padding);
				}
				else
				{
					VectorLimit (ref AB, oMagAB + padding);
				}
			}
	
			return ptA + AB;
		}

		public static float DistanceSquared (Vector3 posFrom, Vector3 posTo)
		{
			return (posFrom.x - posTo.x)*(posFrom.x - posTo.x) + (posFrom.y - posTo.y)*(posFrom.y - posTo.y) + (posFrom.z - posTo.z)*(posFrom.z - posTo.z);
		}

		/// <summary>
		/// Returns the sign of targetDir dotted with startDir crossed by perpAxis. With startDir
		/// (0,0,1) and axis (0,1,0) the cross is (-1,0,0), so a target of (1,0,0) returns -1.
		/// </summary>
		public static int VectorLRDir (Vector3 startDir, Vector3 targetDir, Vector3 perpAxis)
		{
			Vector3 perp = Vector3.Cross (startDir, perpAxis);
			float PD = Vector3.Dot (targetDir, perp);

			if (PD > 0) return 1;
			if (PD < 0) return -1;
			return 0; //Inbetween 
		}

		public static void VectorLimit (ref Vector3 vector, float max)
		{
			if (vector.sqrMagnitude > max * max)  
			{
				vector.Normalize();
				vector = vector * max;
			}
		}

		/// <summary>
		/// unitBasis must be unit length, or the result is scaled by its squared length.
		/// </summary>
		public static Vector3	VectorParallelComponent (Vector3 source, Vector3 unitBasis)
		{
			var dot = Vector3.Dot(source, unitBasis);
			return unitBasis * dot;      
		}

		public static Vector3	VectorPerpendicularComponent (Vector3 source, Vector3 unitBasis)
		{
			return source - VectorParallelComponent(source, unitBasis);      
		}

		public static bool WithinRadius (Vector3 posA, Vector3 posB, float radius)
		{
			Vector3 vDist = posA - posB;
			float fMagSqr = vDist.sqrMagnitude;

			return (fMagSqr < (radius * radius));
		}

		/// <summary>
		/// True when the distance is strictly under the absolute difference of the radii: radii 5
		/// and 2 give 3.
		/// </summary>
		public static bool WithinRadius (Vector3 posA, Vector3 posB, float radiusA, float radiusB)
		{
			Vector3 vDist = posA - posB;
			float fMagSqr = vDist.sqrMagnitude;

			float rDist = radiusA - radiusB;

			return (fMagSqr < (rDist * rDist));
		}

		public static void Multiply (ref Vector3 a, Vector3 b)
		{
			a.x *= b.x;
			a.y *= b.y;
			a.z *= b.z;
		}
	}
}
