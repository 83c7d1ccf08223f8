// Stand-in for Unity's Rect, Bounds, Ray, Plane and RaycastHit (UnityEngine): 2D rectangles, axis-aligned boxes, rays, planes, hit records.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Rect : IEquatable<Rect>
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public Rect(Vector2 position, Vector2 size) { x = position.x; y = position.y; width = size.x; height = size.y; }

		public Vector2 position { get { return new Vector2(x, y); } set { x = value.x; y = value.y; } }
		public Vector2 size { get { return new Vector2(width, height); } set { width = value.x; height = value.y; } }
		public Vector2 center
		{
			get { return new Vector2(x + width / 2f, y + height / 2f); }
			set { x = value.x - width / 2f; y = value.y - height / 2f; }
		}
		public Vector2 min { get { return new Vector2(xMin, yMin); } set { xMin = value.x; yMin = value.y; } }
		public Vector2 max { get { return new Vector2(xMax, yMax); } set { xMax = value.x; yMax = value.y; } }

		// Setting a min edge keeps the opposite edge where it is, as Unity's.
		public float xMin { get { return x; } set { float oldMax = xMax; x = value; width = oldMax - x; } }
		public float yMin { get { return y; } set { float oldMax = yMax; y = value; height = oldMax - y; } }
		public float xMax { get { return x + width; } set { width = value - x; } }
		public float yMax { get { return y + height; } set { height = value - y; } }

		// Inclusive of the min edges, exclusive of the max edges; a negative width or height is allowed.
		public bool Contains(Vector2 point)
		{
			// Using the min and max of each edge pair lets an inverted rect contain points, unlike
			// Unity's one-argument Contains, which is false for a negative width or height. Unity
			// accepts inverted rects only through its overload that takes allowInverse.
			return point.x >= Math.Min(xMin, xMax) && point.x < Math.Max(xMin, xMax)
				&& point.y >= Math.Min(yMin, yMax) && point.y < Math.Max(yMin, yMax);
		}
		public bool Contains(Vector3 point) { return Contains(new Vector2(point.x, point.y)); }

		public static bool operator ==(Rect a, Rect b) { return a.Equals(b); }
		public static bool operator !=(Rect a, Rect b) { return !a.Equals(b); }
		public bool Equals(Rect other) { return x.Equals(other.x) && y.Equals(other.y) && width.Equals(other.width) && height.Equals(other.height); }
		public override bool Equals(object other) { return other is Rect r && Equals(r); }
		public override int GetHashCode() { return x.GetHashCode() ^ (width.GetHashCode() << 2) ^ (y.GetHashCode() >> 2) ^ (height.GetHashCode() >> 1); }
		public override string ToString()
		{
			CultureInfo ci = CultureInfo.InvariantCulture;
			return "(x:" + x.ToString("F2", ci) + ", y:" + y.ToString("F2", ci) + ", width:" + width.ToString("F2", ci) + ", height:" + height.ToString("F2", ci) + ")";
		}
	}

	public struct Bounds : IEquatable<Bounds>
	{
		Vector3 mCenter;
		Vector3 mExtents;

		public Bounds(Vector3 center, Vector3 size) { mCenter = center; mExtents = size * 0.5f; }

		public Vector3 center { get { return mCenter; } set { mCenter = value; } }
		public Vector3 size { get { return mExtents * 2f; } set { mExtents = value * 0.5f; } }
		public Vector3 extents { get { return mExtents; } set { mExtents = value; } }
		public Vector3 min { get { return mCenter - mExtents; } set { SetMinMax(value, max); } }
		public Vector3 max { get { return mCenter + mExtents; } set { SetMinMax(min, value); } }

		public void SetMinMax(Vector3 min, Vector3 max)
		{
			mExtents = (max - min) * 0.5f;
			mCenter = min + mExtents;
		}

		public void Encapsulate(Vector3 point) { SetMinMax(Vec3Min(min, point), Vec3Max(max, point)); }
		public void Encapsulate(Bounds bounds)
		{
			Encapsulate(bounds.center - bounds.extents);
			Encapsulate(bounds.center + bounds.extents);
		}

		// Grows the size by amount along every axis.
		public void Expand(float amount) { amount *= 0.5f; mExtents += new Vector3(amount, amount, amount); }
		public void Expand(Vector3 amount) { mExtents += amount * 0.5f; }

		public bool Contains(Vector3 point)
		{
			Vector3 lo = min, hi = max;
			return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
		}

		public bool Intersects(Bounds bounds)
		{
			Vector3 lo = min, hi = max, blo = bounds.min, bhi = bounds.max;
			return lo.x <= bhi.x && hi.x >= blo.x && lo.y <= bhi.y && hi.y >= blo.y && lo.z <= bhi.z && hi.z >= blo.z;
		}

		public bool IntersectRay(Ray ray) { float d; return IntersectRay(ray, out d); }

		// Slab test; distance is along the ray to the entry point, 0 when the origin is inside.
		public bool IntersectRay(Ray ray, out float distance)
		{
			double tMin = double.NegativeInfinity, tMax = double.PositiveInfinity;
			Vector3 lo = min, hi = max, o = ray.origin, d = ray.direction;
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(d[i]) < 1e-12f) {
					if (o[i] < lo[i] || o[i] > hi[i]) { distance = 0f; return false; }
					continue;
				}
				double t1 = (lo[i] - o[i]) / (double)d[i];
				double t2 = (hi[i] - o[i]) / (double)d[i];
				if (t1 > t2) { double t = t1; t1 = t2; t2 = t; }
				if (t1 > tMin) tMin = t1;
				if (t2 < tMax) tMax = t2;
			}
			if (tMin > tMax || tMax < 0.0) { distance = 0f; return false; }
			distance = (float)Math.Max(tMin, 0.0);
			return true;
		}

		public Vector3 ClosestPoint(Vector3 point) { return Vec3Max(min, Vec3Min(max, point)); }

		static Vector3 Vec3Min(Vector3 a, Vector3 b) { return new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z)); }
		static Vector3 Vec3Max(Vector3 a, Vector3 b) { return new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z)); }

		public static bool operator ==(Bounds a, Bounds b) { return a.center == b.center && a.extents == b.extents; }
		public static bool operator !=(Bounds a, Bounds b) { return !(a == b); }
		public bool Equals(Bounds other) { return mCenter.Equals(other.mCenter) && mExtents.Equals(other.mExtents); }
		public override bool Equals(object other) { return other is Bounds b && Equals(b); }
		public override int GetHashCode() { return mCenter.GetHashCode() ^ (mExtents.GetHashCode() << 2); }
		public override string ToString() { return "Center: " + mCenter + ", Extents: " + mExtents; }
	}

	public struct Ray
	{
		Vector3 mOrigin;
		Vector3 mDirection;

		public Ray(Vector3 origin, Vector3 direction) { mOrigin = origin; mDirection = direction.normalized; }

		public Vector3 origin { get { return mOrigin; } set { mOrigin = value; } }
		public Vector3 direction { get { return mDirection; } set { mDirection = value.normalized; } }

		public Vector3 GetPoint(float distance) { return mOrigin + mDirection * distance; }

		public override string ToString() { return "Origin: " + mOrigin + ", Dir: " + mDirection; }
	}

	public struct Plane
	{
		Vector3 mNormal;
		float mDistance;

		public Plane(Vector3 inNormal, Vector3 inPoint)
		{
			mNormal = inNormal.normalized;
			mDistance = -Vector3.Dot(mNormal, inPoint);
		}

		public Vector3 normal { get { return mNormal; } set { mNormal = value; } }
		public float distance { get { return mDistance; } set { mDistance = value; } }

		// enter: distance along the ray to the plane. False when parallel or when the plane is behind
		// (then enter is that negative distance), as Unity's.
		public bool Raycast(Ray ray, out float enter)
		{
			float vdot = Vector3.Dot(ray.direction, mNormal);
			float ndot = -Vector3.Dot(ray.origin, mNormal) - mDistance;
			if (Mathf.Approximately(vdot, 0f)) { enter = 0f; return false; }
			enter = ndot / vdot;
			return enter > 0f;
		}

		public override string ToString() { return "(normal:" + mNormal + ", distance:" + mDistance.ToString("F1", CultureInfo.InvariantCulture) + ")"; }
	}

	// Filled in by the Physics stand-in.
	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
		/// <summary>
		/// transform and rigidbody are plain fields, set apart from collider, unlike Unity, which
		/// reads both from the hit collider.
		/// </summary>
		public Transform transform;
		public Rigidbody rigidbody;
	}
}
