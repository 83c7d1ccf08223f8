// Stand-in for Unity's rendering assets and components (UnityEngine): Material, Shader, Mesh, Texture, Renderer,
// MeshFilter, Light, LODGroup, GUITexture, GUILayer, Graphics, RenderSettings. Plain holders of what is set on them; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, RGB565 = 4, ARGB4444 = 5, Default = 7 }

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> sFound = new Dictionary<string, Shader>();
		internal static readonly Dictionary<string, object> sGlobals = new Dictionary<string, object>();
		protected Shader() { }

		// A blank shader carrying the name asked for; the same one each time, as Unity gives its loaded shader.
		public static Shader Find(string name)
		{
			if (!sFound.TryGetValue(name, out Shader s) || s == null)
				sFound[name] = s = new Shader { name = name };
			return s;
		}
		public static void SetGlobalColor(string propertyName, Color color) { sGlobals[propertyName] = color; }
		public static void WarmupAllShaders() { }
	}

	// Properties are kept in a map replaced on each change, so a shallow copy (Instantiate) never shares later edits.
	public class Material : Object
	{
		Dictionary<string, object> mProps = new Dictionary<string, object>();
		internal Renderer mInstanceOf;

		protected Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			renderQueue = source.renderQueue;
			mProps = source.mProps;
		}

		public Shader shader { get; set; }
		public int renderQueue { get; set; } = -1;
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		T Get<T>(string key, T def) { return mProps.TryGetValue(key, out object v) && v is T t ? t : def; }
		void Set(string key, object value)
		{
			Dictionary<string, object> d = new Dictionary<string, object>(mProps);
			d[key] = value;
			mProps = d;
		}

		public Color GetColor(string propertyName) { return Get(propertyName, Color.white); }
		public void SetColor(string propertyName, Color color) { Set(propertyName, color); }
		public float GetFloat(string propertyName) { return Get(propertyName, 0f); }
		public void SetFloat(string propertyName, float value) { Set(propertyName, value); }
		public Vector4 GetVector(string propertyName) { return Get(propertyName, Vector4.zero); }
		public void SetVector(string propertyName, Vector4 value) { Set(propertyName, value); }
		public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
		public void SetTexture(string propertyName, Texture value) { Set(propertyName, value); }
		public void SetTextureOffset(string propertyName, Vector2 offset) { Set(propertyName + "_ST.offset", offset); }
	}

	public class Texture : Object
	{
		protected int mWidth, mHeight;
		protected Texture() { }
		public int width { get { return mWidth; } }
		public int height { get { return mHeight; } }
	}

	// Pixels kept in memory, row by row from the bottom, as Unity's GetPixels orders them.
	public class Texture2D : Texture
	{
		Color[] mPixels = new Color[0];
		protected Texture2D() { }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			mWidth = width;
			mHeight = height;
			mPixels = new Color[width * height];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < mWidth && y < mHeight)
				mPixels[y * mWidth + x] = color;
		}
		public void SetPixels(Color[] colors) { SetPixels(0, 0, mWidth, mHeight, colors); }
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			if (colors.Length < blockWidth * blockHeight)
				throw new ArgumentException("Array size must be at least width*height");
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					SetPixel(x + i, y + j, colors[j * blockWidth + i]);
		}
		public void SetPixels32(Color32[] colors)
		{
			if (colors.Length < mPixels.Length)
				throw new ArgumentException("Array size must be at least width*height");
			for (int i = 0; i < mPixels.Length; i++)
				mPixels[i] = colors[i];
		}
		// Keeps a private copy of the pixels, so that a shallow copy (Instantiate) does not share them.
		public void Apply() { mPixels = (Color[])mPixels.Clone(); }
		public void Apply(bool updateMipmaps) { Apply(); }
	}

	public class RenderTexture : Texture
	{
		protected RenderTexture() { }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			mWidth = width;
			mHeight = height;
		}
	}

	// Vertex data as Unity keeps it: getters give copies, setters take copies.
	public class Mesh : Object
	{
		Vector3[] mVertices = new Vector3[0];
		Color[] mColors = new Color[0];
		Vector2[] mUv = new Vector2[0];
		int[] mTriangles = new int[0];
		internal MeshFilter mOwner;

		public Mesh() { }

		public Vector3[] vertices { get { return (Vector3[])mVertices.Clone(); } set { mVertices = (Vector3[])(value ?? new Vector3[0]).Clone(); } }
		public int vertexCount { get { return mVertices.Length; } }
		public Color[] colors { get { return (Color[])mColors.Clone(); } set { mColors = (Color[])(value ?? new Color[0]).Clone(); } }
		public Vector2[] uv { get { return (Vector2[])mUv.Clone(); } set { mUv = (Vector2[])(value ?? new Vector2[0]).Clone(); } }
		public int[] triangles
		{
			get { return (int[])mTriangles.Clone(); }
			set
			{
				int[] t = (int[])(value ?? new int[0]).Clone();
				foreach (int i in t)
					if (i < 0 || i >= mVertices.Length)
					{
						Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices.");
						return;
					}
				mTriangles = t;
				RecalculateBounds();
			}
		}
		public Bounds bounds { get; set; }

		public void RecalculateBounds()
		{
			if (mVertices.Length == 0)
			{
				bounds = new Bounds(Vector3.zero, Vector3.zero);
				return;
			}
			Bounds b = new Bounds(mVertices[0], Vector3.zero);
			foreach (Vector3 v in mVertices)
				b.Encapsulate(v);
			bounds = b;
		}
	}

	public class MeshFilter : Component
	{
		Mesh mShared;
		public Mesh sharedMesh { get { return mShared; } set { mShared = value; } }
		// As Unity: the first read of mesh on a mesh this filter does not own gives it its own copy.
		public Mesh mesh
		{
			get
			{
				if (mShared == null)
					mShared = new Mesh { mOwner = this };
				else if (!ReferenceEquals(mShared.mOwner, this))
				{
					Mesh m = (Mesh)Instantiate(mShared);
					m.name = mShared.name + " Instance";
					m.mOwner = this;
					mShared = m;
				}
				return mShared;
			}
			set
			{
				mShared = value;
				if (value != null)
					value.mOwner = this;
			}
		}
	}

	public class Renderer : Component
	{
		// A renderer as the scene data would give it: one blank material (the art is missing).
		Material[] mMaterials = { new Material((Shader)null) { name = "Default-Material" } };
		bool mEnabled = true;

		public bool enabled { get { return mEnabled; } set { mEnabled = value; } }
		public bool isVisible { get { return mEnabled && gameObject != null && gameObject.activeInHierarchy; } }

		public Material sharedMaterial
		{
			get { return mMaterials.Length > 0 ? mMaterials[0] : null; }
			set
			{
				if (mMaterials.Length == 0)
					mMaterials = new Material[1];
				else
					mMaterials = (Material[])mMaterials.Clone();
				mMaterials[0] = value;
			}
		}
		public Material[] sharedMaterials { get { return (Material[])mMaterials.Clone(); } set { mMaterials = (Material[])(value ?? new Material[0]).Clone(); } }

		// As Unity: reading material turns a shared material into this renderer's own copy, once.
		Material Instance(int i)
		{
			Material m = mMaterials[i];
			if (m == null || ReferenceEquals(m.mInstanceOf, this))
				return m;
			Material copy = new Material(m) { name = m.name + " (Instance)", mInstanceOf = this };
			mMaterials = (Material[])mMaterials.Clone();
			mMaterials[i] = copy;
			return copy;
		}
		public Material material
		{
			get { return mMaterials.Length > 0 ? Instance(0) : null; }
			set { sharedMaterial = value; }
		}
		public Material[] materials
		{
			get
			{
				for (int i = 0; i < mMaterials.Length; i++)
					Instance(i);
				return (Material[])mMaterials.Clone();
			}
			set { sharedMaterials = value; }
		}

		// World bounds: the mesh's bounds through the transform, else a zero-size box at the position.
		public Bounds bounds
		{
			get
			{
				MeshFilter mf = GetComponent<MeshFilter>();
				Mesh mesh = mf != null ? mf.sharedMesh : null;
				if (mesh == null)
					return new Bounds(transform.position, Vector3.zero);
				Bounds lb = mesh.bounds;
				Matrix4x4 m = transform.localToWorldMatrix;
				Vector3 c = lb.center, e = lb.extents;
				Bounds b = new Bounds(m.MultiplyPoint3x4(c), Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(m.MultiplyPoint3x4(c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
				return b;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class Light : Behaviour { }

	public struct LOD
	{
		public float screenRelativeTransitionHeight;
		public Renderer[] renderers;
		public LOD(float screenRelativeTransitionHeight, Renderer[] renderers)
		{
			this.screenRelativeTransitionHeight = screenRelativeTransitionHeight;
			this.renderers = renderers;
		}
	}

	public class LODGroup : Component
	{
		LOD[] mLods = new LOD[0];
		public void SetLODs(LOD[] lods) { mLods = (LOD[])(lods ?? new LOD[0]).Clone(); }
		public void RecalculateBounds() { }
		// Nothing is drawn, so the level shown changes nothing.
		public void ForceLOD(int index) { }
	}

	// Lets a camera draw GUI elements; nothing is drawn.
	public class GUILayer : Behaviour { }

	public class GUITexture : Behaviour
	{
		public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Texture texture { get; set; }
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}

	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
		public static float ambientIntensity { get; set; } = 1f;
	}
}
