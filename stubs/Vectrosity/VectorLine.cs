// Stand-in for Vectrosity's VectorLine (with LineType, Joins, EndCap): holds the line's points and settings and makes circle/rect/spline points; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
	public enum LineType { Continuous, Discrete }
	public enum Joins { Fill, None }
	/// <summary>
	/// Only Both is defined in this stub; Vectrosity's EndCap also has Front and Back members,
	/// among others.
	/// </summary>
	public enum EndCap { Both }

	public class VectorLine
	{
		static Camera sCam;
		static Camera sCam3D;
		static readonly Dictionary<string, EndCap> sEndCaps = new Dictionary<string, EndCap>();

		LineType mLineType;
		string mEndCap = "";
		Color[] mSegmentColors;

		public Vector2[] points2 { get; set; }
		public Vector3[] points3 { get; set; }
		public Color color { get; set; } = Color.white;
		public float lineWidth { get; set; }
		public bool active { get; set; } = true;
		public float textureScale { get; set; }
		public float textureOffset { get; set; }
		public bool continuousTexture { get; set; }
		public int drawEnd { get; set; }
		public int minDrawIndex { get; set; }
		public int maxDrawIndex { get; set; }
		public GameObject vectorObject { get; private set; }

		// The array passed in is kept, not copied: callers write into it and draw again.
		public VectorLine(string name, Vector2[] points, Material material, float width, LineType lineType = LineType.Continuous, Joins joins = Joins.None)
			: this(name, material, width, lineType)
		{
			points2 = points;
			IndicesReset();
		}

		/// <summary>
		/// The joins argument is ignored in this stub, in both overloads; in Vectrosity, Joins.Fill
		/// fills the gaps between connected segments.
		/// </summary>
		public VectorLine(string name, Vector3[] points, Material material, float width, LineType lineType = LineType.Continuous, Joins joins = Joins.None)
			: this(name, points, Color.white, material, width, lineType, joins)
		{
		}

		public VectorLine(string name, Vector3[] points, Color color, Material material, float width, LineType lineType = LineType.Continuous, Joins joins = Joins.None)
			: this(name, material, width, lineType)
		{
			this.color = color;
			points3 = points;
			IndicesReset();
		}

		VectorLine(string name, Material material, float width, LineType lineType)
		{
			lineWidth = width;
			mLineType = lineType;
			vectorObject = new GameObject("Vector " + name);
			vectorObject.AddComponent<MeshRenderer>().sharedMaterial = material;
		}

		int count { get { return points3 != null ? points3.Length : points2.Length; } }

		void IndicesReset()
		{
			drawEnd = count - 1;
			minDrawIndex = 0;
			maxDrawIndex = count - 1;
		}

		// Nothing is drawn: a Draw only uses what is already held.
		public void Draw() { }
		public void Draw3D() { }

		public string endCap
		{
			get { return mEndCap; }
			set
			{
				if (!string.IsNullOrEmpty(value) && !sEndCaps.ContainsKey(value))
					Debug.LogError("VectorLine: end cap \"" + value + "\" is not set up");
				mEndCap = value ?? "";
			}
		}

		public void SetColor(Color c) { color = c; }
		public void SetColorsSmooth(Color[] colors) { mSegmentColors = (Color[])colors.Clone(); }

		public void Resize(int newCount)
		{
			if (points3 != null)
			{
				Vector3[] p = points3;
				System.Array.Resize(ref p, newCount);
				points3 = p;
			}
			else
			{
				Vector2[] p = points2;
				System.Array.Resize(ref p, newCount);
				points2 = p;
			}
			IndicesReset();
		}

		public void Resize(Vector3[] newPoints)
		{
			points3 = newPoints;
			IndicesReset();
		}

		public void ZeroPoints()
		{
			if (points3 != null)
				System.Array.Clear(points3, 0, points3.Length);
			if (points2 != null)
				System.Array.Clear(points2, 0, points2.Length);
		}

		// A continuous line closes the circle on its first point; a discrete one is made of point pairs.
		public void MakeCircle(Vector2 origin, float radius)
		{
			int segments = mLineType == LineType.Continuous ? points2.Length - 1 : points2.Length / 2;
			if (segments < 1)
				return;
			Vector2[] corners = new Vector2[segments + 1];
			for (int i = 0; i <= segments; i++)
			{
				float a = 2f * Mathf.PI * i / segments;
				corners[i] = origin + new Vector2(Mathf.Cos(a), Mathf.Sin(a)) * radius;
			}
			PathSet(corners);
		}

		public void MakeRect(Vector2 a, Vector2 b)
		{
			MakeRect(new Rect(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Abs(b.x - a.x), Mathf.Abs(b.y - a.y)));
		}

		public void MakeRect(Rect r)
		{
			int need = mLineType == LineType.Continuous ? 5 : 8;
			if (points2.Length < need)
			{
				Debug.LogError("VectorLine.MakeRect needs at least " + need + " points");
				return;
			}
			PathSet(new[] { new Vector2(r.xMin, r.yMin), new Vector2(r.xMax, r.yMin), new Vector2(r.xMax, r.yMax), new Vector2(r.xMin, r.yMax), new Vector2(r.xMin, r.yMin) });
		}

		// Writes a path of corner points: as-is for a continuous line, as one point pair per leg for a discrete one.
		void PathSet(Vector2[] path)
		{
			if (mLineType == LineType.Continuous)
				System.Array.Copy(path, points2, path.Length);
			else
				for (int i = 0; i < path.Length - 1; i++)
				{
					points2[i * 2] = path[i];
					points2[i * 2 + 1] = path[i + 1];
				}
		}

		// Fills the line's own points with a Catmull-Rom spline through the given points, evenly spaced in the spline's parameter.
		public void MakeSpline(Vector3[] splinePoints, bool loop = false)
		{
			Vector3[] cp = (Vector3[])splinePoints.Clone();
			int m = cp.Length;
			int n = points3.Length;
			int sections = loop ? m : m - 1;
			if (m < 2 || n < 2)
				return;
			int samples = mLineType == LineType.Continuous ? n : n / 2 + 1;
			Vector3[] s = new Vector3[samples];
			for (int i = 0; i < samples; i++)
			{
				float t = (float)i * sections / (samples - 1);
				int j = Mathf.Min((int)t, sections - 1);
				s[i] = CatmullRom(Ctrl(cp, j - 1, loop), Ctrl(cp, j, loop), Ctrl(cp, j + 1, loop), Ctrl(cp, j + 2, loop), t - j);
			}
			if (mLineType == LineType.Continuous)
				System.Array.Copy(s, points3, n);
			else
				for (int i = 0; i < samples - 1; i++)
				{
					points3[i * 2] = s[i];
					points3[i * 2 + 1] = s[i + 1];
				}
		}

		static Vector3 Ctrl(Vector3[] cp, int i, bool loop)
		{
			int m = cp.Length;
			return loop ? cp[((i % m) + m) % m] : cp[Mathf.Clamp(i, 0, m - 1)];
		}

		static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
		{
			float t2 = t * t, t3 = t2 * t;
			return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
		}

		//--- the vector cameras and end caps, shared by all lines
		public static Camera SetCamera(CameraClearFlags clearFlags, bool useOrthographic)
		{
			if (sCam == null)
				sCam = new GameObject("VectorCam").AddComponent<Camera>();
			sCam.clearFlags = clearFlags;
			sCam.orthographic = useOrthographic;
			return sCam;
		}

		public static Camera GetCamera() { return sCam; }
		public static void SetCamera3D(Camera cam) { sCam3D = cam; }

		/// <summary>
		/// This stub keeps only the name and cap type, and ignores the material and both textures;
		/// Vectrosity uses them to draw the caps at the line ends.
		/// </summary>
		public static void SetEndCap(string name, EndCap capType, Material material, Texture2D frontTexture, Texture2D backTexture)
		{
			sEndCaps[name] = capType;
		}

		public static void Destroy(ref VectorLine line)
		{
			if (line == null)
				return;
			Object.Destroy(line.vectorObject);
			line = null;
		}

		public static void Destroy(ref VectorLine line, GameObject go)
		{
			Destroy(ref line);
			if (go != null)
				Object.Destroy(go);
		}
	}
}
