// Stand-in for Unity's UnityEngine.Object: Unity null semantics (a destroyed object == null), Instantiate, Destroy, Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// A child marks its root to be kept here, while Unity keeps only root GameObjects and warns
	/// for any other.
	/// </summary>
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

	public class Object
	{
		static int sNextId;
		internal bool mDestroyed;
		int mId = ++sNextId;
		string mName = "";

		public virtual string name { get { return mName; } set { mName = value ?? ""; } }
		public HideFlags hideFlags { get; set; }
		public int GetInstanceID() { return mId; }
		internal Object CloneShallow() { Object o = (Object)MemberwiseClone(); o.mId = ++sNextId; return o; }

		internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.mDestroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object u ? this == u : (o == null && IsNull(this)); }
		public override int GetHashCode() { return mId; }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		//--- Instantiate
		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, null, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, null, null, parent); }
		public static T Instantiate<T>(T original, Vector3 pos, Quaternion rot) where T : Object { return (T)Clone(original, pos, rot, null); }
		public static T Instantiate<T>(T original, Vector3 pos, Quaternion rot, Transform parent) where T : Object { return (T)Clone(original, pos, rot, parent); }
		public static Object Instantiate(Object original) { return Clone(original, null, null, null); }
		public static Object Instantiate(Object original, Vector3 pos, Quaternion rot) { return Clone(original, pos, rot, null); }

		static Object Clone(Object original, Vector3? pos, Quaternion? rot, Transform parent)
		{
			if (IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original is Component c ? c.gameObject : original as GameObject;
			if (srcGo == null)
				return ObjectCloner.CloneAsset(original);
			GameObject go = ObjectCloner.CloneHierarchy(srcGo, parent, pos, rot);
			go.name = srcGo.name + "(Clone)";
			if (original is Component oc)
				return go.GetComponents<Component>().FirstOrDefault(x => x.GetType() == oc.GetType()) ?? (Object)go;
			return go;
		}

		//--- Destroy
		public static void Destroy(Object o) { Destroy(o, 0f); }
		public static void Destroy(Object o, float t)
		{
			if (IsNull(o))
				return;
			UnityHost.DestroyLater(o, t);
		}
		public static void DestroyImmediate(Object o) { DestroyImmediate(o, false); }
		/// <summary>
		/// allowDestroyingAssets is ignored here, while Unity refuses to destroy an asset unless it
		/// is true.
		/// </summary>
		public static void DestroyImmediate(Object o, bool allowDestroyingAssets) { UnityHost.DestroyNow(o); }
		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o is Component c ? c.gameObject : o as GameObject;
			if (go != null)
				go.transform.root.gameObject.mKeepOnLoad = true;
		}

		//--- Find
		public static T FindObjectOfType<T>() where T : class { return (T)(object)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type t) { return FindObjectsOfType(t).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : class { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		public static Object[] FindObjectsOfType(Type t)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in GameObject.sAll.ToArray())
			{
				if (go.mDestroyed || go.mIsAsset || !go.activeInHierarchy)
					continue;
				if (t.IsAssignableFrom(typeof(GameObject)))
					found.Add(go);
				foreach (Component c in go.mComponents)
					if (t.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled))
						found.Add(c);
			}
			return found.ToArray();
		}
	}
}
