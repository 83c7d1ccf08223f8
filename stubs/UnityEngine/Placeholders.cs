// Stand-in for the scene and prefab data that Unity's editor serializes: fills each null serialized field of a
// built object with a blank placeholder (child GameObject with the component, empty asset, empty array or list,
// [EnumArrayMap] arrays sized as the editor keeps them), and clones hierarchies for Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Placeholders
	{
		/// <summary>
		/// Blank objects and nested serializable classes stop at this depth here, while Unity's
		/// serializer fills nested classes down to ten levels.
		/// </summary>
		const int MAX_DEPTH = 3;

		// The game's serialized fields; with engine, a stand-in component's too (those a scene file sets, never filled).
		internal static IEnumerable<FieldInfo> SerializedFields(Type t, bool engine = false)
		{
			for (Type cur = t; cur != null && cur != typeof(object) && (engine ? cur != typeof(MonoBehaviour) && cur != typeof(Behaviour) && cur != typeof(Component) && cur != typeof(Object) : cur.Assembly != typeof(Object).Assembly); cur = cur.BaseType)
				foreach (FieldInfo f in cur.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsNotSerialized && !f.IsInitOnly && !f.IsDefined(typeof(CompilerGeneratedAttribute), false))
						yield return f;
		}

		static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && t != typeof(string) && !typeof(Delegate).IsAssignableFrom(t)
				&& (t.IsDefined(typeof(SerializableAttribute), false) || t.Namespace == "UnityEngine") && t.GetConstructor(Type.EmptyTypes) != null;
		}

		internal static void Assign(GameObject go, string field, string path)
		{
			foreach (Component c in go.mComponents)
				foreach (FieldInfo f in SerializedFields(c.GetType()))
					if (f.Name == field)
					{
						f.SetValue(c, Resources.Load(path, f.FieldType));
						return;
					}
			Debug.LogError("[UnityHost] no serialized field " + field + " on " + go.name);
		}

		internal static void Fill(GameObject go, int depth)
		{
			foreach (Component c in go.mComponents.ToArray())
				if (!(c is Transform))
					FillObject(c, go, depth);
		}

		static void FillObject(object target, GameObject go, int depth)
		{
			foreach (FieldInfo f in SerializedFields(target.GetType()))
			{
				object v = f.GetValue(target);
				object nv = Make(f.FieldType, v, f, f.Name, go, depth, f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0);
				if (!ReferenceEquals(nv, v))
					f.SetValue(target, nv);
			}
		}

		// A placeholder is named after its field; an array's elements after the enum names of its [EnumArrayMap], else
		// after the field with their index.
		static object Make(Type t, object v, FieldInfo f, string name, GameObject go, int depth, bool prefab)
		{
			if (t.IsArray)
			{
				Type et = t.GetElementType();
				Array a = (Array)v ?? Array.CreateInstance(et, 0);
				EnumArrayMapPeek map = f != null ? EnumArrayMapPeek.Of(f) : null;
				if (map != null && a.Length == 0)
					a = Array.CreateInstance(et, map.mNames.Length);
				for (int i = 0; i < a.Length; i++)
				{
					object e = a.GetValue(i);
					object ne = Make(et, e, null, map != null && i < map.mNames.Length ? map.mNames[i] : name + i, go, depth, prefab);
					if (!ReferenceEquals(e, ne))
						a.SetValue(ne, i);
				}
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return v ?? Activator.CreateInstance(t);
			if (t == typeof(string))
				return v ?? "";
			// Unity gives an unset AnimationCurve field a curve with no keys; this stub gives a
			// linear one from (0,0) to (1,1) instead, and replaces a keyless curve as well.
			if (t == typeof(AnimationCurve) && (v == null || ((AnimationCurve)v).length == 0))
				return new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f));
			// Unity leaves an unset object reference null; here it gets a blank object of its type
			// where one can be made, which for a GameObject or component is a new child of the
			// owner, or an unparented asset when the field name contains prefab.
			if (typeof(Object).IsAssignableFrom(t))
				return Object.IsNull((Object)v) ? Blank(t, name, go, depth, prefab) ?? v : v;
			if (IsSerializableClass(t) && depth <= MAX_DEPTH)
			{
				v ??= Activator.CreateInstance(t);
				FillObject(v, go, depth + 1);
			}
			return v;
		}

		static Object BlankComponent(Type t, GameObject child, int depth, Type[] extras)
		{
			foreach (Type e in extras ?? Type.EmptyTypes)
				if (child.GetComponent(e) == null)
					child.AddComponent(e);
			if (t == typeof(GameObject))
				return child;
			if (t == typeof(Transform))
				return child.transform;
			Component c = child.GetComponent(t) ?? child.AddComponent(t);
			Fill(child, depth + 1);
			return c;
		}

		// A blank object for a field of type t; extras are components that the scene data gives it besides (a concrete
		// class for an abstract field).
		internal static Object Blank(Type t, string name, GameObject owner, int depth, bool prefab, Type[] extras = null)
		{
			if (t.IsAbstract && extras != null)
				t = extras.FirstOrDefault(t.IsAssignableFrom) ?? t;
			if (t.IsAbstract && t != typeof(Object) || depth >= MAX_DEPTH)
				return null;
			if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
			{
				// A field named for a prefab refers to an asset, not to an object of the scene.
				bool wasAsset = UnityHost.sBuildingAsset;
				UnityHost.sBuildingAsset |= prefab;
				GameObject child = new GameObject(name);
				if (!prefab)
					child.transform.SetParent(owner.transform, false);
				try { return BlankComponent(t, child, depth, extras); }
				finally { UnityHost.sBuildingAsset = wasAsset; }
			}
			if (typeof(ScriptableObject).IsAssignableFrom(t))
			{
				ScriptableObject so = ScriptableObject.CreateInstance(t);
				FillObject(so, owner, depth + 1);
				return so;
			}
			if (t == typeof(Object) || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
				return null;
			return (Object)Activator.CreateInstance(t, true);
		}
	}

	// Reads [EnumArrayMap]-like attributes by shape (a PropertyAttribute with a string[] mEnumNames), as the game's attribute lives in src.
	internal class EnumArrayMapPeek
	{
		internal string[] mNames;
		internal static EnumArrayMapPeek Of(FieldInfo f)
		{
			foreach (object a in f.GetCustomAttributes(typeof(PropertyAttribute), true))
			{
				FieldInfo names = a.GetType().GetField("mEnumNames");
				if (names != null && names.GetValue(a) is string[] n)
					return new EnumArrayMapPeek { mNames = n };
			}
			return null;
		}
	}

	internal static class ObjectCloner
	{
		internal static Object CloneAsset(Object original) { return original.CloneShallow(); }

		internal static GameObject CloneHierarchy(GameObject src, Transform parent, Vector3? pos, Quaternion? rot)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneGo(src, map);
			foreach (var pair in map.ToArray())
				if (pair.Key is Component c && !(c is Transform))
					CopyFields(c, pair.Value, map);
			if (parent != null)
				root.transform.SetParent(parent, false);
			if (pos.HasValue)
				root.transform.position = pos.Value;
			if (rot.HasValue)
				root.transform.rotation = rot.Value;
			if (root.activeInHierarchy)
				UnityHost.ActivateTree(root);
			return root;
		}

		static GameObject CloneGo(GameObject src, Dictionary<Object, Object> map)
		{
			bool was = UnityHost.sBuildingAsset;
			UnityHost.sBuildingAsset = false;
			GameObject go = new GameObject(src.name);
			UnityHost.sBuildingAsset = was;
			go.layer = src.layer;
			go.tag = src.tag;
			go.mActiveSelf = src.mActiveSelf;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (Component c in src.mComponents)
			{
				if (c is Transform || c.mDestroyed)
					continue;
				Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
				go.AttachComponent(nc);
				map[c] = nc;
			}
			foreach (Transform child in src.transform.mChildren)
				CloneGo(child.gameObject, map).transform.SetParent(go.transform, false);
			return go;
		}

		static IEnumerable<FieldInfo> CopiedFields(Type t)
		{
			if (t.Assembly == typeof(Object).Assembly)
			{
				for (Type cur = t; cur != null && cur != typeof(MonoBehaviour) && cur != typeof(Behaviour) && cur != typeof(Component); cur = cur.BaseType)
					foreach (FieldInfo f in cur.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						yield return f;
			}
			else
				foreach (FieldInfo f in Placeholders.SerializedFields(t))
					yield return f;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			if (from is Behaviour b)
				((Behaviour)to).enabled = b.enabled;
			foreach (FieldInfo f in CopiedFields(from.GetType()))
				f.SetValue(to, Copy(f.GetValue(from), map, 0));
		}

		static object Copy(object v, Dictionary<Object, Object> map, int depth)
		{
			switch (v)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out Object m) ? m : o;
				case string _: return v;
				case Array a:
					Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++)
						na.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
					return na;
			}
			Type t = v.GetType();
			// Past six levels a value is shared with the original instead of copied, while Unity's
			// Instantiate copies serialized data to its full depth.
			if (t.IsPrimitive || t.IsEnum || depth > 6 || typeof(Delegate).IsAssignableFrom(t) || t.IsValueType && t.Assembly == typeof(Object).Assembly)
				return v;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList nl = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v)
					nl.Add(Copy(e, map, depth + 1));
				return nl;
			}
			if (t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System"))
			{
				object nv = t.IsValueType ? v : RuntimeHelpers.GetUninitializedObject(t);
				foreach (FieldInfo f in AllFields(t))
					f.SetValue(nv, Copy(f.GetValue(v), map, depth + 1));
				return nv;
			}
			return v;
		}

		static IEnumerable<FieldInfo> AllFields(Type t)
		{
			for (Type cur = t; cur != null && cur != typeof(object) && cur != typeof(ValueType); cur = cur.BaseType)
				foreach (FieldInfo f in cur.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					yield return f;
		}
	}
}
