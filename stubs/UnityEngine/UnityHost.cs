// Stand-in for the Unity player itself: the player loop (frames at a fixed step), messages by reflection,
// Awake/Start bookkeeping, Destroy at frame end, scene loading from <scenes>/NAME.scene and trigger contacts.
// play/ and the tests drive it: UnityHost.ScenesPath / ResourcesPath, then Application.LoadLevel and Step/Run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class UnityHost
	{
		public static string ScenesPath = Environment.GetEnvironmentVariable("UNITY_SCENES");
		public static string ResourcesPath = Environment.GetEnvironmentVariable("UNITY_RESOURCES");
		/// <summary>
		/// Every Step advances time by exactly this amount. The player's frame time instead varies
		/// with load.
		/// </summary>
		public const float FRAME_STEP = 1f / 60f;
		public static event Action<string> OnSceneLoaded;

		internal static bool sBuildingAsset;
		static readonly HashSet<Component> sAwake = new HashSet<Component>();
		static readonly HashSet<Component> sStarted = new HashSet<Component>();
		static readonly List<(Object obj, float time)> sDestroyQueue = new List<(Object, float)>();
		static bool sSuspendAwake;
		static readonly List<Component> sAwakePending = new List<Component>();
		static string sPendingLevel;
		static float sFixedAccum;
		static HashSet<(Collider, Collider)> sContacts = new HashSet<(Collider, Collider)>();

		//--- the loop
		public static void Run(float seconds)
		{
			int frames = Mathf.CeilToInt(seconds / FRAME_STEP);
			for (int i = 0; i < frames; i++)
				Step();
		}

		public static void RunUntil(Func<bool> done, float maxSeconds)
		{
			for (float t = 0f; t < maxSeconds && !done(); t += FRAME_STEP)
				Step();
		}

		public static void Step()
		{
			if (sPendingLevel != null)
				LoadPending();
			Time.Advance(FRAME_STEP);
			Input.FrameBegin();
			foreach (MonoBehaviour mb in Behaviours())
				if (!sStarted.Contains(mb) && sAwake.Contains(mb) && mb.isActiveAndEnabled)
				{
					sStarted.Add(mb);
					Message(mb, "Start", null);
				}
			sFixedAccum += Time.deltaTime;
			while (sFixedAccum >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
			{
				sFixedAccum -= Time.fixedDeltaTime;
				foreach (MonoBehaviour mb in Behaviours())
					if (sStarted.Contains(mb) && mb.isActiveAndEnabled)
						Message(mb, "FixedUpdate", null);
				Physics.BodiesMove(Time.fixedDeltaTime);
				Triggers();
				StepCoroutines(Coroutine.WAIT.FIXED);
			}
			foreach (MonoBehaviour mb in Behaviours())
				if (sStarted.Contains(mb) && mb.isActiveAndEnabled)
					Message(mb, "Update", null);
			StepCoroutines(Coroutine.WAIT.NEXT_FRAME);
			StepInvokes();
			foreach (MonoBehaviour mb in Behaviours())
				if (sStarted.Contains(mb) && mb.isActiveAndEnabled)
					Message(mb, "LateUpdate", null);
			StepCoroutines(Coroutine.WAIT.END_OF_FRAME);
			FlushDestroy();
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> l = new List<MonoBehaviour>();
			foreach (GameObject go in GameObject.sAll.ToArray())
				if (!go.mDestroyed && !go.mIsAsset && go.activeInHierarchy)
					foreach (Component c in go.mComponents.ToArray())
						if (c is MonoBehaviour mb && !mb.mDestroyed)
							l.Add(mb);
			return l;
		}

		static void StepCoroutines(Coroutine.WAIT phase)
		{
			foreach (MonoBehaviour mb in Behaviours())
				foreach (Coroutine co in mb.mCoroutines.ToArray())
					if (co.IsReady(phase) && !mb.mDestroyed && mb.gameObject.activeInHierarchy)
						Guard(co.Step);
		}

		static void StepInvokes()
		{
			foreach (MonoBehaviour mb in Behaviours())
				foreach (InvokeEntry inv in mb.mInvokes.ToArray())
				{
					if (Time.time < inv.mTime || !mb.mInvokes.Contains(inv))
						continue;
					if (inv.mRate > 0f)
						inv.mTime += inv.mRate;
					else
						mb.mInvokes.Remove(inv);
					Guard(() => Call(mb, inv.mMethod, null, true));
				}
		}

		static void Guard(Action a)
		{
			try { a(); }
			catch (Exception e) { Debug.LogException(e); }
		}

		// The scene's top-level objects (not the prefabs' templates), as the hierarchy lists them.
		public static GameObject[] RootsGet()
		{
			return GameObject.sAll.Where(go => !go.mDestroyed && !go.mIsAsset && go.transform.parent == null).ToArray();
		}

		//--- messages
		static readonly Dictionary<(Type, string), MethodInfo> sMethods = new Dictionary<(Type, string), MethodInfo>();
		static MethodInfo Find(Type t, string name)
		{
			if (sMethods.TryGetValue((t, name), out MethodInfo m))
				return m;
			for (Type cur = t; cur != null && m == null; cur = cur.BaseType)
				m = cur.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			sMethods[(t, name)] = m;
			return m;
		}

		// Calls a message method if the object has one; exceptions are logged as Unity does.
		public static void Message(Object c, string name, object arg = null)
		{
			Guard(() => Call(c, name, arg, false));
		}

		internal static object Call(Object c, string name, object arg, bool required)
		{
			MethodInfo m = Find(c.GetType(), name);
			if (m == null)
			{
				if (required)
					Debug.LogError("Method " + name + " not found on " + c.GetType().Name);
				return null;
			}
			object[] args = m.GetParameters().Length == 1 ? new[] { arg } : null;
			try { return m.Invoke(c, args); }
			catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
		}

		//--- awake / enable
		internal static bool IsAwake(Component c) { return sAwake.Contains(c); }

		internal static void ComponentAwake(Component c)
		{
			if (sSuspendAwake)
			{
				sAwakePending.Add(c);
				return;
			}
			if (!(c is MonoBehaviour) || sAwake.Contains(c) || c.gameObject.mIsAsset)
				return;
			sAwake.Add(c);
			Message(c, "Awake", null);
			if (!c.mDestroyed && ((Behaviour)c).enabled && c.gameObject.activeInHierarchy)
				Message(c, "OnEnable", null);
		}

		internal static void ActivateTree(GameObject root)
		{
			foreach (GameObject go in root.Tree(false).ToArray())
				foreach (Component c in go.mComponents.ToArray())
				{
					if (!(c is MonoBehaviour mb) || !go.activeInHierarchy)
						continue;
					if (!sAwake.Contains(c))
						ComponentAwake(c);
					else if (mb.enabled)
						Message(c, "OnEnable", null);
				}
		}

		internal static void DeactivateTree(GameObject root)
		{
			foreach (GameObject go in root.Tree(false).ToArray())
				foreach (Component c in go.mComponents.ToArray())
					if (c is MonoBehaviour mb && sAwake.Contains(c))
					{
						mb.StopAllCoroutines();
						if (mb.enabled)
							Message(c, "OnDisable", null);
					}
		}

		//--- destroy
		internal static void DestroyLater(Object o, float t) { sDestroyQueue.Add((o, Time.time + t)); }

		static void FlushDestroy()
		{
			foreach (var d in sDestroyQueue.ToArray())
				if (Time.time >= d.time)
				{
					sDestroyQueue.Remove(d);
					DestroyNow(d.obj);
				}
		}

		internal static void DestroyNow(Object o)
		{
			if (Object.IsNull(o))
				return;
			if (o is GameObject go)
			{
				foreach (Transform child in go.transform.mChildren.ToArray())
					DestroyNow(child.gameObject);
				if (go.activeInHierarchy)
					DeactivateTree(go);
				foreach (Component c in go.mComponents.ToArray())
					DestroyComponent(c, false);
				go.transform.SetParent(null, false);
				go.mDestroyed = true;
				GameObject.sAll.Remove(go);
			}
			else if (o is Component c)
			{
				if (c is Transform)
					DestroyNow(c.gameObject);
				else
					DestroyComponent(c, true);
			}
			else
				o.mDestroyed = true;
		}

		static void DestroyComponent(Component c, bool disable)
		{
			if (c is MonoBehaviour mb)
			{
				mb.StopAllCoroutines();
				mb.CancelInvoke();
				if (sAwake.Contains(c))
				{
					if (disable && mb.enabled && c.gameObject.activeInHierarchy)
						Message(c, "OnDisable", null);
					Message(c, "OnDestroy", null);
				}
			}
			sAwake.Remove(c);
			sStarted.Remove(c);
			c.mDestroyed = true;
			c.gameObject?.mComponents.Remove(c);
		}

		//--- scenes
		internal static void LoadLevelRequest(string name) { sPendingLevel = name; }

		static void LoadPending()
		{
			string name = sPendingLevel;
			sPendingLevel = null;
			foreach (GameObject go in GameObject.sAll.ToArray())
				if (!go.mIsAsset && !go.mDestroyed && go.transform.parent == null && !go.mKeepOnLoad)
					DestroyNow(go);
			sDestroyQueue.RemoveAll(d => Object.IsNull(d.obj));
			string file = Path.Combine(ScenesPath ?? "Scenes", name + ".scene");
			if (!File.Exists(file))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded: " + file + " not found");
				return;
			}
			Application.sLoadedLevelName = name;
			Application.sLoadedLevel++;
			Time.LevelLoaded();
			OnSceneLoaded?.Invoke(name);
			Debug.Log("[UnityHost] scene loaded: " + name);
			List<GameObject> built = Build(File.ReadAllLines(file), false);
			// OnLevelWasLoaded goes only to objects kept across loads. Unity also sends it to the
			// behaviours of the newly loaded scene.
			foreach (GameObject go in GameObject.sAll.ToArray())
				if (go.mKeepOnLoad && !go.mDestroyed)
					foreach (Component c in go.GetComponentsInChildren<MonoBehaviour>())
						Message(c, "OnLevelWasLoaded", Application.sLoadedLevel);
		}

		// Builds a scene's GameObjects or a prefab's one GameObject from their lines (SceneData.cs has the format).
		// Awake runs once every object exists and every field is set; serialized reference fields get blank placeholders
		// first. A prefab loaded while a scene is built is built inside it.
		internal static List<GameObject> Build(IEnumerable<string> lines, bool asset)
		{
			List<GameObject> built = new List<GameObject>();
			bool wasAsset = sBuildingAsset;
			bool outermost = !sSuspendAwake;
			sBuildingAsset = asset;
			sSuspendAwake = true;
			try
			{
				GameObject go = asset ? new GameObject("") : null;
				List<(GameObject go, SceneData.Directive d)> directives = new List<(GameObject, SceneData.Directive)>();
				foreach (string raw in lines)
				{
					string line = raw.Trim();
					if (line.Length == 0 && !asset)
						go = null;
					if (line.Length == 0 || line.StartsWith("#"))
						continue;
					SceneData.Directive d = SceneData.Parse(line);
					if (d != null && d.mPath.Length == 0 && d.mOp == '@')
					{
						// A prefab that is another's instance: that instance in place of the blank object it began with.
						if (asset && built.Count == 0)
						{
							Object.DestroyImmediate(go);
							go = null;
						}
						go = go == null ? SceneData.Instance(d.mValue, null) : go;
						built.Add(go);
						continue;
					}
					if (d != null && go != null)
					{
						directives.Add((go, d));
						continue;
					}
					Type t = TypeFind(line);
					if (t == null)
					{
						Debug.LogError("[UnityHost] unknown component class: " + line);
						continue;
					}
					go ??= new GameObject(line);
					if (go.GetComponent(t) == null)
						go.AddComponent(t);
					if (!built.Contains(go))
						built.Add(go);
				}
				// The first built object with a Camera is tagged MainCamera here, unless one of
				// its lines sets another tag. In Unity the tag comes from the saved scene.
				GameObject cam = asset ? null : built.FirstOrDefault(g => g.GetComponent<Camera>() != null);
				if (cam != null)
					cam.tag = "MainCamera";
				foreach (var d in directives)
					SceneData.Apply(d.go, d.d);
				foreach (GameObject b in built)
					Placeholders.Fill(b, 0);
			}
			finally
			{
				sSuspendAwake = !outermost;
				sBuildingAsset = wasAsset;
			}
			if (!outermost)
				return built;
			List<Component> pending = new List<Component>(sAwakePending);
			sAwakePending.Clear();
			if (!asset)
				foreach (Component c in pending)
					if (!c.mDestroyed && c.gameObject.activeInHierarchy)
						ComponentAwake(c);
			return built;
		}

		static readonly Dictionary<string, Type> sTypes = new Dictionary<string, Type>();
		internal static Type TypeFind(string name)
		{
			if (sTypes.TryGetValue(name, out Type t))
				return t;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				try { t = a.GetTypes().FirstOrDefault(x => x.FullName == name || x.Name == name && typeof(Component).IsAssignableFrom(x)); }
				catch (ReflectionTypeLoadException) { }
				if (t != null)
					break;
			}
			sTypes[name] = t;
			return t;
		}

		//--- triggers: overlapping collider bounds where one side is a trigger and one side has a rigidbody
		static void Triggers()
		{
			// Two colliders touch here when their axis-aligned bounds overlap, tested once per
			// fixed step. Unity's physics tests the colliders' actual shapes instead.
			List<Collider> cols = Collider.sAll.Where(c => c.Live).ToList();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++)
				{
					Collider a = cols[i], b = cols[j];
					if (!(a.isTrigger || b.isTrigger) || (a.attachedRigidbody == null && b.attachedRigidbody == null) || Physics.Ignored(a, b))
						continue;
					if (a.bounds.Intersects(b.bounds))
						now.Add((a, b));
				}
			foreach (var p in now)
				Contact(p, sContacts.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach (var p in sContacts)
				if (!now.Contains(p) && !p.Item1.mDestroyed && !p.Item2.mDestroyed)
					Contact(p, "OnTriggerExit");
			sContacts = now;
		}

		static void Contact((Collider a, Collider b) p, string msg)
		{
			// The trigger messages go only to behaviours on the two colliders' own GameObjects.
			// Unity also sends them to the attached Rigidbody's GameObject when that is a
			// different object.
			foreach (MonoBehaviour mb in p.a.GetComponents<MonoBehaviour>())
				Message(mb, msg, p.b);
			foreach (MonoBehaviour mb in p.b.GetComponents<MonoBehaviour>())
				Message(mb, msg, p.a);
		}

		// Forgets every object and timer: a fresh player, for tests.
		public static void Reset()
		{
			// Again while teardown handlers made new objects (e.g. a singleton looked up in OnDisable).
			for (int pass = 0; pass < 5 && GameObject.sAll.Exists(go => !go.mIsAsset); pass++)
				foreach (GameObject go in GameObject.sAll.ToArray())
					if (!go.mIsAsset)
						DestroyNow(go);
			sDestroyQueue.Clear();
			sPendingLevel = null;
			Application.sLoadedLevelName = "";
			Application.sLoadedLevel = -1;
			Collider.sAll.RemoveAll(c => c.mDestroyed);
			sContacts.Clear();
			Time.ResetClock();
			Resources.Clear();
			// The prefabs loaded so far are forgotten with the cache (each frame walks every object).
			GameObject.sAll.RemoveAll(go => go.mIsAsset);
			Collider.sAll.RemoveAll(c => c.gameObject.mIsAsset);
			Rigidbody.sAll.RemoveAll(b => b.gameObject.mIsAsset);
			PlayerPrefs.Reload();
			Input.Clear();
		}
	}
}
