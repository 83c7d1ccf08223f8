// Stand-in for the editor's serialized scene and prefab data, in its plainest form: the lines of a .scene or .prefab
// file. A group of lines (a blank line ends it) is one GameObject, named after its first component:
//   Component                  adds the component (the scene's first line is its start class)
//   @ path                     first line only: the object is an instance of the prefab at Resources/path
//   PATH + Component, ...      the object at PATH gets the components (a null field gets a placeholder carrying them)
//   PATH = value               sets the field at PATH: an enum name, number, true/false, "text", x, y, z, or a
//                              Resources path, or `.`/`./PATH` for the group's own object or one in it (several,
//                              comma-separated, for an array; a layer mask is a number; an object of the group takes
//                              the place of the blank placeholder the field had), `[N]` for an array's length,
//                              `x, y, w, h` a Rect, `center; extents` a Bounds; `active`, `layer`, `tag`, `position`,
//                              `rotation` (Euler angles) and `scale` set the GameObject's own, other names a stand-in
//                              component's property (a collider's `isTrigger`)
//   PATH @ path                the field at PATH holds an instance of the prefab at path, under this object (in place
//                              of the blank placeholder an earlier line gave it)
// PATH is a chain of names joined by '/': each a serialized field of the object reached so far (`mBtns[OK]`,
// `mBtns[2]` one element, the array lengthened to hold it; `mBtns` every element; a stand-in's [SerializeField] fields
// too), or else a child of that name, made if missing (`SLOT_*12`: twelve children SLOT_1 .. SLOT_12). An element or
// field of a plain serializable class is made a new instance (`mRanges[0]/mStart = 5`); one of a struct is written
// back (`mUnits[0]/mIndicator = ./Indicator`). A field set to another object loses the blank placeholder it had.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class SceneData
	{
		internal class Directive
		{
			internal string[] mPath;
			internal char mOp;
			internal string mValue;
		}

		internal static Directive Parse(string line)
		{
			int best = -1;
			foreach (string op in new[] { " = ", " + ", " @ " })
			{
				int i = line.IndexOf(op, StringComparison.Ordinal);
				if (i >= 0 && (best < 0 || i < best))
					best = i;
			}
			if (line.StartsWith("@ "))
				best = -1;
			else if (best < 0)
				return null;
			return new Directive
			{
				mPath = best < 0 ? new string[0] : line.Substring(0, best).Trim().Split('/'),
				mOp = line[best + 1],
				mValue = line.Substring(best + 3).Trim(),
			};
		}

		// A prefab's instance in the scene being built (its Awake waits for the scene's).
		internal static GameObject Instance(string path, Transform parent)
		{
			GameObject template = Resources.Load(path, typeof(GameObject)) as GameObject;
			if (template == null)
				throw new ArgumentException("[UnityHost] no prefab at " + path);
			GameObject go = (GameObject)Object.Instantiate((Object)template);
			go.name = template.name;
			if (UnityHost.sBuildingAsset)
				foreach (GameObject g in go.Tree(true))
					g.mIsAsset = true;
			if (parent != null)
				go.transform.SetParent(parent, false);
			return go;
		}

		internal static void Apply(GameObject root, Directive d)
		{
			// A prefab loaded on the way applies its own lines: each directive keeps its own lists.
			var (writeBacks, owners) = (sWriteBacks, sOwners);
			sWriteBacks = new List<Action>();
			sOwners = new Dictionary<object, GameObject>(ReferenceEqualityComparer.Instance);
			try
			{
				List<object> nodes = new List<object> { root };
				for (int i = 0; i < d.mPath.Length - 1; i++)
					nodes = nodes.SelectMany(n => Step(n, d.mPath[i], null)).ToList();
				string last = d.mPath[d.mPath.Length - 1];
				foreach (object n in nodes)
					switch (d.mOp)
					{
						case '+': Step(n, last, d.mValue.Split(',').Select(Type).ToArray()).ToList(); break;
						case '@': Slot(n, last, (name, owner, t) => { GameObject go = Instance(d.mValue, owner.transform); go.name = name; return go; }, null, true); break;
						case '=': Set(root, n, last, d.mValue); break;
					}
				// Struct elements were changed boxed: back into their arrays, the innermost first.
				for (int i = sWriteBacks.Count - 1; i >= 0; i--)
					sWriteBacks[i]();
			}
			catch (Exception e)
			{
				Debug.LogError("[UnityHost] " + root.name + ": " + string.Join("/", d.mPath) + " " + d.mOp + " " + d.mValue + ": " + e.Message);
			}
			finally
			{
				(sWriteBacks, sOwners) = (writeBacks, owners);
			}
		}

		static List<Action> sWriteBacks = new List<Action>();
		// The GameObject that holds a plain serialized class or struct reached on the way (its placeholders go under it).
		static Dictionary<object, GameObject> sOwners = new Dictionary<object, GameObject>(ReferenceEqualityComparer.Instance);

		static Type Type(string name)
		{
			Type t = UnityHost.TypeFind(name.Trim());
			if (t == null)
				throw new ArgumentException("unknown component class " + name.Trim());
			return t;
		}

		static (string name, string index, int count) Split(string step)
		{
			int b = step.IndexOf('['), star = step.IndexOf('*');
			if (b > 0)
				return (step.Substring(0, b), step.Substring(b + 1, step.Length - b - 2), 0);
			if (star > 0)
				return (step.Substring(0, star), null, int.Parse(step.Substring(star + 1), CultureInfo.InvariantCulture));
			return (step, null, 0);
		}

		// Every serialized field of that name on the node (each of a GameObject's components).
		static List<(object target, FieldInfo f)> FieldsFind(object node, string name)
		{
			IEnumerable<object> targets = node is GameObject go ? go.mComponents.Where(c => !(c is Transform)).Cast<object>() : new[] { node };
			return targets.SelectMany(t => Placeholders.SerializedFields(t.GetType(), true).Where(f => f.Name == name).Select(f => (t, f))).ToList();
		}

		// The objects one step on from a node, made where missing; with extras, each also gets those components.
		static IEnumerable<object> Step(object node, string step, Type[] extras)
		{
			List<object> found = new List<object>();
			Slot(node, step, (name, owner, t) => Placeholders.Blank(t, name, owner, 0, step.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0, extras), found);
			foreach (object o in found)
			{
				GameObject go = o is Component c ? c.gameObject : o as GameObject;
				if (go != null && extras != null)
				{
					foreach (Type t in extras)
						if (go.GetComponent(t) == null)
							go.AddComponent(t);
					Placeholders.Fill(go, 0);
				}
			}
			return found.Select(o => o is Component c ? c.gameObject : o);
		}

		// Each value at a step (a field, its elements, or children), made by make where null or missing (with replace, in
		// place of the blank placeholder an earlier step gave it, which goes).
		static void Slot(object node, string step, Func<string, GameObject, System.Type, Object> make, List<object> found = null, bool replace = false)
		{
			var (name, index, count) = Split(step);
			var fields = FieldsFind(node, name);
			if (fields.Count == 0)
			{
				if (!(node is GameObject parent))
					throw new ArgumentException("no field " + name);
				for (int i = 1; i <= Math.Max(count, 1); i++)
				{
					string child = count > 0 ? name + i : name;
					Transform t = parent.transform.mChildren.FirstOrDefault(c => c.name == child);
					GameObject go = t != null ? t.gameObject : Made(make(child, parent, typeof(GameObject)));
					go.transform.SetParent(parent.transform, false);
					found?.Add(go);
				}
			}
			foreach (var (target, f) in fields)
			{
				GameObject owner = node as GameObject ?? (target as Component)?.gameObject ?? sOwners.GetValueOrDefault(target);
				object v = f.GetValue(target);
				if (!f.FieldType.IsArray)
				{
					if (replace && v is Object old && old && Made(old).transform.parent == owner.transform)
						Object.DestroyImmediate(Made(old));
					if (v == null || v is Object o && !o)
						f.SetValue(target, v = New(make, name, owner, f.FieldType));
					if (v != null && !(v is Object))
						sOwners[v] = owner;
					if (v != null && v.GetType().IsValueType)
					{
						object t0 = target, v0 = v;
						sWriteBacks.Add(() => f.SetValue(t0, v0));
					}
					found?.Add(v);
					continue;
				}
				Array a = (Array)v;
				string[] names = EnumArrayMapPeek.Of(f)?.mNames;
				if (a == null || a.Length == 0)
					f.SetValue(target, a = Array.CreateInstance(f.FieldType.GetElementType(), names?.Length ?? 0));
				// An element past the end (`mRanges[1]`) lengthens the array to hold it.
				if (names == null && int.TryParse(index, NumberStyles.None, CultureInfo.InvariantCulture, out int at) && at >= a.Length)
					f.SetValue(target, a = Resized(a, at + 1));
				for (int i = 0; i < a.Length; i++)
				{
					string el = names != null && i < names.Length ? names[i] : name + i;
					if (index != null && index != el && index != i.ToString(CultureInfo.InvariantCulture))
						continue;
					object e = a.GetValue(i);
					if (replace && e is Object old && old && Made(old).transform.parent == owner.transform)
						Object.DestroyImmediate(Made(old));
					if (e == null || e is Object o && !o)
						a.SetValue(e = New(make, el, owner, f.FieldType.GetElementType()), i);
					if (!(e is Object))
						sOwners[e] = owner;
					if (e.GetType().IsValueType)
					{
						Array arr = a;
						int idx = i;
						sWriteBacks.Add(() => arr.SetValue(e, idx));
					}
					found?.Add(e);
				}
			}
		}

		static GameObject Made(Object o) { return o is Component c ? c.gameObject : (GameObject)o; }

		static Array Resized(Array a, int length)
		{
			Array n = Array.CreateInstance(a.GetType().GetElementType(), length);
			Array.Copy(a, n, Math.Min(a.Length, length));
			return n;
		}

		// An Object by make; a plain serializable class (a frequency band) is a new instance of it, as the editor keeps it.
		static object New(Func<string, GameObject, System.Type, Object> make, string name, GameObject owner, Type t)
		{
			return typeof(Object).IsAssignableFrom(t) ? Fit(make(name, owner, t), t) : Activator.CreateInstance(t);
		}

		static object Fit(Object o, Type t)
		{
			if (o == null || t.IsInstanceOfType(o))
				return o;
			GameObject go = Made(o);
			if (t == typeof(Transform))
				return go.transform;
			Component c = go.GetComponent(t);
			if (c == null)
			{
				// A component the field's type adds gets its own placeholders, as one the file names does.
				c = go.AddComponent(t);
				Placeholders.Fill(go, 0);
			}
			return c;
		}

		//--- values
		static void Set(GameObject root, object node, string step, string value)
		{
			var (name, index, _) = Split(step);
			var fields = FieldsFind(node, name);
			if (node is GameObject go && fields.Count == 0)
			{
				switch (step)
				{
					case "active": go.mActiveSelf = bool.Parse(value); return;
					case "layer": go.layer = int.Parse(value, CultureInfo.InvariantCulture); return;
					case "tag": go.tag = value; return;
					case "position": go.transform.localPosition = (Vector3)Parse(root, typeof(Vector3), value); return;
					case "rotation": go.transform.localRotation = Quaternion.Euler((Vector3)Parse(root, typeof(Vector3), value)); return;
					case "scale": go.transform.localScale = (Vector3)Parse(root, typeof(Vector3), value); return;
				}
				// A stand-in component's own setting (a collider's isTrigger).
				foreach (Component c in go.mComponents)
				{
					PropertyInfo p = c.GetType().Assembly == typeof(Object).Assembly ? c.GetType().GetProperty(step) : null;
					if (p != null && p.CanWrite)
					{
						p.SetValue(c, Parse(root, p.PropertyType, value));
						return;
					}
				}
			}
			if (fields.Count == 0)
				throw new ArgumentException("no field " + name);
			foreach (var (target, f) in fields)
			{
				GameObject owner = node as GameObject ?? (target as Component)?.gameObject;
				if (index == null)
				{
					if (f.FieldType.IsArray && value.StartsWith("[") && value.EndsWith("]"))
						f.SetValue(target, Resized((Array)f.GetValue(target) ?? Array.CreateInstance(f.FieldType.GetElementType(), 0), int.Parse(value.Substring(1, value.Length - 2), CultureInfo.InvariantCulture)));
					else
					{
						object v = Parse(root, f.FieldType, value);
						Unplace(f.GetValue(target), v, owner);
						f.SetValue(target, v);
					}
					continue;
				}
				Array a = (Array)f.GetValue(target);
				string[] names = EnumArrayMapPeek.Of(f)?.mNames;
				if ((a == null || a.Length == 0) && names != null)
					f.SetValue(target, a = Array.CreateInstance(f.FieldType.GetElementType(), names.Length));
				int i = names != null && Array.IndexOf(names, index) >= 0 ? Array.IndexOf(names, index) : int.Parse(index, CultureInfo.InvariantCulture);
				if (i >= a.Length)
					f.SetValue(target, a = Resized(a, i + 1));
				object e = Parse(root, f.FieldType.GetElementType(), value);
				Unplace(a.GetValue(i), e, owner);
				a.SetValue(e, i);
			}
		}

		// A field pointed at another object of the group drops the blank placeholder an earlier step gave it.
		static void Unplace(object old, object v, GameObject owner)
		{
			if (old is Object o && o && v is Object n && Made(o) != Made(n) && owner != null && Made(o).transform.parent == owner.transform)
				Object.DestroyImmediate(Made(o));
		}

		static object Parse(GameObject root, Type t, string value)
		{
			if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				string[] parts = value.Length == 0 ? new string[0] : value.Split(',');
				if (et == typeof(Vector3) || et == typeof(Vector2))
					parts = value.Split(';');
				IList l = t.IsArray ? Array.CreateInstance(et, parts.Length) : (IList)Activator.CreateInstance(t);
				for (int i = 0; i < parts.Length; i++)
					if (t.IsArray)
						l[i] = Parse(root, et, parts[i].Trim());
					else
						l.Add(Parse(root, et, parts[i].Trim()));
				return l;
			}
			if (t == typeof(string))
				return value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"' ? value.Substring(1, value.Length - 2) : value;
			if (t.IsEnum)
				return Enum.Parse(t, value.Replace('|', ','));
			if (t == typeof(bool))
				return bool.Parse(value);
			if (t == typeof(LayerMask))
				return (LayerMask)int.Parse(value, CultureInfo.InvariantCulture);
			if (t.IsPrimitive)
				return Convert.ChangeType(double.Parse(value, CultureInfo.InvariantCulture), t, CultureInfo.InvariantCulture);
			if (t == typeof(Bounds))
			{
				string[] ce = value.Split(';');
				return new Bounds((Vector3)Parse(root, typeof(Vector3), ce[0]), 2f * (Vector3)Parse(root, typeof(Vector3), ce[1]));
			}
			if (t == typeof(Rect))
			{
				float[] r = value.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
				return new Rect(r[0], r[1], r[2], r[3]);
			}
			if (t == typeof(Vector3) || t == typeof(Vector2))
			{
				float[] v = value.Trim('(', ')').Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
				Vector3 v3 = new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0f);
				return t == typeof(Vector3) ? v3 : (object)new Vector2(v3.x, v3.y);
			}
			if (typeof(Object).IsAssignableFrom(t) && (value == "." || value.StartsWith("./")))
			{
				// An object of this group, reached from its root as a PATH is.
				List<object> nodes = new List<object> { root };
				foreach (string s in value.Substring(1).Split('/', StringSplitOptions.RemoveEmptyEntries))
					nodes = nodes.SelectMany(n => Step(n, s, null)).ToList();
				return Fit(Made((Object)nodes.Single()), t);
			}
			if (typeof(Object).IsAssignableFrom(t))
			{
				Object o = Resources.Load(value, t == typeof(Object) ? typeof(Object) : t);
				if (o == null)
					throw new ArgumentException("nothing of type " + t.Name + " at " + value);
				return o;
			}
			throw new ArgumentException("can't set a " + t.Name);
		}
	}
}
