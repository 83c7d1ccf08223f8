// Stand-in for Unity's physics: colliders as world-space bounds, ray/sphere queries against enabled colliders with
// layer masks honoured; a non-kinematic Rigidbody is moved by its velocity each fixed step (no gravity, no collision
// response). Trigger contacts are raised by UnityHost.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		internal static readonly List<Collider> sAll = new List<Collider>();
		bool mEnabled = true;
		public Collider() { sAll.Add(this); }
		public bool enabled { get { return mEnabled; } set { mEnabled = value; } }
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public Vector3 ClosestPointOnBounds(Vector3 p) { return bounds.ClosestPoint(p); }
		internal bool Live { get { return !mDestroyed && mEnabled && gameObject != null && !gameObject.mIsAsset && gameObject.activeInHierarchy; } }

		public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = default(RaycastHit);
			if (!bounds.IntersectRay(ray, out float d) || d > maxDistance)
				return false;
			hit = Physics.Hit(this, ray, d);
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		public override Bounds bounds
		{
			get
			{
				// A rotated box is tested as the axis-aligned box around it, whereas Unity queries
				// the oriented box itself.
				Matrix4x4 m = transform.localToWorldMatrix;
				Vector3 e = size * 0.5f;
				Bounds b = new Bounds(m.MultiplyPoint3x4(center), Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(m.MultiplyPoint3x4(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
				return b;
			}
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				// Queries treat the sphere as the cube around it, so a ray passing close by a
				// corner of that cube hits here but misses in Unity.
				float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
				return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * r));
			}
		}
	}

	public class Rigidbody : Component
	{
		internal static readonly List<Rigidbody> sAll = new List<Rigidbody>();
		public Rigidbody() { sAll.Add(this); }
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public bool detectCollisions { get; set; } = true;
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		/// <summary>
		/// The transform moves at once, while Unity applies MovePosition during the next physics
		/// step.
		/// </summary>
		public void MovePosition(Vector3 p) { transform.position = p; }
		public void MoveRotation(Quaternion q) { transform.rotation = q; }
		public void AddForce(Vector3 f) { velocity += f / mass * Time.fixedDeltaTime; }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public const int AllLayers = ~0;
		static readonly HashSet<(Collider, Collider)> sIgnored = new HashSet<(Collider, Collider)>();

		static IEnumerable<Collider> Candidates(int mask)
		{
			return Collider.sAll.Where(c => c.Live && (mask & (1 << c.gameObject.layer)) != 0);
		}

		internal static RaycastHit Hit(Collider c, Ray ray, float d)
		{
			Vector3 p = ray.GetPoint(d);
			Bounds b = c.bounds;
			Vector3 n = p - b.center;
			Vector3 e = b.extents;
			float ax = e.x > 0f ? Mathf.Abs(n.x) / e.x : 0f, ay = e.y > 0f ? Mathf.Abs(n.y) / e.y : 0f, az = e.z > 0f ? Mathf.Abs(n.z) / e.z : 0f;
			Vector3 normal = ax >= ay && ax >= az ? new Vector3(Mathf.Sign(n.x), 0f, 0f) : ay >= az ? new Vector3(0f, Mathf.Sign(n.y), 0f) : new Vector3(0f, 0f, Mathf.Sign(n.z));
			return new RaycastHit { point = p, distance = d, normal = normal, collider = c, transform = c.transform, rigidbody = c.attachedRigidbody };
		}

		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { return Raycast(ray, out hit, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 dir, out RaycastHit hit, float maxDistance, int mask) { return Raycast(new Ray(origin, dir), out hit, maxDistance, mask); }
		public static bool Raycast(Vector3 origin, Vector3 dir, out RaycastHit hit, float maxDistance) { return Raycast(new Ray(origin, dir), out hit, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 dir, float maxDistance, int mask) { return Raycast(new Ray(origin, dir), out RaycastHit hit, maxDistance, mask); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int mask)
		{
			hit = default(RaycastHit);
			float best = float.PositiveInfinity;
			foreach (Collider c in Candidates(mask))
				if (c.bounds.IntersectRay(ray, out float d) && d <= maxDistance && d < best)
				{
					best = d;
					hit = Hit(c, ray, d);
				}
			return best < float.PositiveInfinity;
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int mask)
		{
			List<RaycastHit> l = new List<RaycastHit>();
			foreach (Collider c in Candidates(mask))
				if (c.bounds.IntersectRay(ray, out float d) && d <= maxDistance)
					l.Add(Hit(c, ray, d));
			// Sorted nearest first, while Unity's RaycastAll promises no order.
			return l.OrderBy(h => h.distance).ToArray();
		}

		public static bool SphereCast(Ray ray, float radius, out RaycastHit hit, float maxDistance, int mask)
		{
			hit = default(RaycastHit);
			float best = float.PositiveInfinity;
			foreach (Collider c in Candidates(mask))
			{
				Bounds b = c.bounds;
				b.Expand(2f * radius);
				if (b.IntersectRay(ray, out float d) && d <= maxDistance && d < best)
				{
					best = d;
					// The point is the sphere's centre on the ray where it reaches the box grown
					// by the radius, not the contact on the collider's surface that Unity reports.
					hit = Hit(c, ray, d);
				}
			}
			return best < float.PositiveInfinity;
		}

		public static Collider[] OverlapSphere(Vector3 pos, float radius) { return OverlapSphere(pos, radius, AllLayers); }
		public static Collider[] OverlapSphere(Vector3 pos, float radius, int mask)
		{
			return Candidates(mask).Where(c => (c.bounds.ClosestPoint(pos) - pos).sqrMagnitude <= radius * radius).ToArray();
		}

		// The fixed step's motion of the live, non-kinematic bodies.
		internal static void BodiesMove(float dt)
		{
			Rigidbody.sAll.RemoveAll(b => b.mDestroyed);
			foreach (Rigidbody b in Rigidbody.sAll.ToArray())
				if (!b.isKinematic && b.velocity != Vector3.zero && !b.gameObject.mIsAsset && b.gameObject.activeInHierarchy)
					b.transform.position += b.velocity * dt;
		}

		public static void IgnoreCollision(Collider a, Collider b) { IgnoreCollision(a, b, true); }
		public static void IgnoreCollision(Collider a, Collider b, bool ignore)
		{
			if (ignore)
				sIgnored.Add((a, b));
			else
				sIgnored.Remove((a, b));
		}
		internal static bool Ignored(Collider a, Collider b) { return sIgnored.Contains((a, b)) || sIgnored.Contains((b, a)); }
	}
}
