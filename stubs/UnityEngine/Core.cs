// Stand-in for Unity's Time, Application, Debug, Resources, ScriptableObject, TextAsset and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		static float sTime, sLevelStart, sDelta, sRealtime;
		public static float time { get { return sTime; } }
		public static float deltaTime { get { return sDelta * timeScale; } }
		public static float unscaledDeltaTime { get { return sDelta; } }
		/// <summary>
		/// Unity smooths this over recent frames, while here it is the plain scaled deltaTime.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }
		public static float timeSinceLevelLoad { get { return sTime - sLevelStart; } }
		// The player's own clock: it follows the frames, unscaled.
		public static float realtimeSinceStartup { get { return sRealtime; } }
		/// <summary>
		/// Here this grows with timeScale, as time does, while Unity's unscaledTime ignores
		/// timeScale.
		/// </summary>
		public static float unscaledTime { get { return sTime; } }

		internal static void Advance(float dt)
		{
			sDelta = dt;
			sRealtime += dt;
			sTime += dt * timeScale;
			frameCount++;
		}
		internal static void LevelLoaded() { sLevelStart = sTime; }
		internal static void ResetClock() { sTime = sLevelStart = 0f; frameCount = 0; timeScale = 1f; }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
	public enum UserAuthorization { WebCam = 1, Microphone = 2 }

	public static class Application
	{
		internal static string sLoadedLevelName = "";
		internal static int sLoadedLevel = -1;
		public static string loadedLevelName { get { return sLoadedLevelName; } }
		public static int loadedLevel { get { return sLoadedLevel; } }
		/// <summary>
		/// The stub always reports a Linux player that is not the editor and not mobile.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return false; } }
		public static int targetFrameRate { get; set; } = -1;
		public static string persistentDataPath { get { return Path.GetTempPath(); } }
		public static void LoadLevel(string name) { UnityHost.LoadLevelRequest(name); }
		/// <summary>
		/// Quit and OpenURL only log a line here, while Unity closes the player or opens the URL.
		/// </summary>
		public static void Quit() { Debug.Log("[UnityHost] Application.Quit"); }
		public static void OpenURL(string url) { Debug.Log("[UnityHost] OpenURL " + url); }
		// The stand-in player has every permission a user could grant.
		public static AsyncOperation RequestUserAuthorization(UserAuthorization mode) { return new AsyncOperation { isDone = true }; }
		public static bool HasUserAuthorization(UserAuthorization mode) { return true; }
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		public static event Action<LogType, string> OnLog;
		public static bool Quiet;
		static void Write(LogType t, object msg)
		{
			string s = msg?.ToString() ?? "Null";
			OnLog?.Invoke(t, s);
			if (!Quiet)
				Console.WriteLine(t == LogType.Log ? s : t + ": " + s);
		}
		public static void Log(object msg) { Write(LogType.Log, msg); }
		/// <summary>
		/// The context object is ignored here, while Unity uses it to link the message to that
		/// object in the editor.
		/// </summary>
		public static void Log(object msg, Object context) { Write(LogType.Log, msg); }
		public static void LogWarning(object msg) { Write(LogType.Warning, msg); }
		public static void LogWarning(object msg, Object context) { Write(LogType.Warning, msg); }
		public static void LogError(object msg) { Write(LogType.Error, msg); }
		public static void LogError(object msg, Object context) { Write(LogType.Error, msg); }
		public static void LogException(Exception e) { Write(LogType.Exception, e); }
		public static void LogFormat(string fmt, params object[] args) { Write(LogType.Log, string.Format(fmt, args)); }
		/// <summary>
		/// Break and the Draw calls do nothing here, while Unity pauses the editor or draws lines
		/// in the scene view.
		/// </summary>
		public static void Break() { }
		public static void DrawLine(Vector3 a, Vector3 b) { }
		public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
		public static void DrawLine(Vector3 a, Vector3 b, Color c, float duration) { }
		public static void DrawLine(Vector3 a, Vector3 b, Color c, float duration, bool depthTest) { }
		public static void DrawRay(Vector3 a, Vector3 dir) { }
		public static void DrawRay(Vector3 a, Vector3 dir, Color c) { }
		public static void DrawRay(Vector3 a, Vector3 dir, Color c, float duration) { }
		public static void DrawRay(Vector3 a, Vector3 dir, Color c, float duration, bool depthTest) { }
		public static bool isDebugBuild { get { return true; } }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type t)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(t, true);
			so.name = t.Name;
			UnityHost.Message(so, "Awake");
			UnityHost.Message(so, "OnEnable");
			return so;
		}
	}

	public class TextAsset : Object
	{
		string mText = "";
		public TextAsset() { }
		public TextAsset(string text) { mText = text; }
		public string text { get { return mText; } }
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(mText); } }
	}

	// Resources.Load(path): <resources>/path.json as a TextAsset, <resources>/path.prefab as a template GameObject.
	public static class Resources
	{
		static readonly Dictionary<string, Object> sCache = new Dictionary<string, Object>();

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			Object o = LoadAsset(path);
			if (o is GameObject go && typeof(Component).IsAssignableFrom(type))
				return go.GetComponent(type);
			return o != null && type.IsInstanceOfType(o) ? o : null;
		}

		static Object LoadAsset(string path)
		{
			if (sCache.TryGetValue(path, out Object o) && o)
				return o;
			string file = Path.Combine(UnityHost.ResourcesPath ?? "Resources", path);
			if (File.Exists(file + ".json"))
				o = new TextAsset(File.ReadAllText(file + ".json")) { name = Path.GetFileName(path) };
			else if (File.Exists(file + ".txt"))
				o = new TextAsset(File.ReadAllText(file + ".txt")) { name = Path.GetFileName(path) };
			else if (File.Exists(file + ".shader"))
				{ o = (Object)Activator.CreateInstance(typeof(Shader), true); o.name = Path.GetFileName(path); }
			else if (File.Exists(file + ".prefab"))
			{
				o = UnityHost.Build(File.ReadAllLines(file + ".prefab"), true).FirstOrDefault();
				if (o != null)
					o.name = Path.GetFileName(path);
			}
			else
				Debug.LogWarning("[Resources] not found: " + path);
			sCache[path] = o;
			return o;
		}

		internal static void Clear() { sCache.Clear(); }
		/// <summary>
		/// Nothing is unloaded here, and the cache keeps every asset already loaded, while Unity
		/// frees unreferenced assets.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}

	// PlayerPrefs kept in the file named by UNITY_PLAYERPREFS (one key=type:value a line), in memory when unset.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> sPrefs;
		static string FilePath { get { return Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS"); } }

		static Dictionary<string, string> Prefs
		{
			get
			{
				if (sPrefs == null)
				{
					sPrefs = new Dictionary<string, string>();
					string f = FilePath;
					if (!string.IsNullOrEmpty(f) && File.Exists(f))
						foreach (string line in File.ReadAllLines(f))
						{
							int i = line.IndexOf('=');
							if (i > 0)
								sPrefs[line.Substring(0, i)] = line.Substring(i + 1);
						}
				}
				return sPrefs;
			}
		}

		internal static void Reload() { sPrefs = null; }
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static int GetInt(string key, int def = 0) { return Prefs.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : def; }
		public static float GetFloat(string key, float def = 0f) { return Prefs.TryGetValue(key, out string v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float f) ? f : def; }
		public static string GetString(string key, string def = "") { return Prefs.TryGetValue(key, out string v) ? v : def; }
		/// <summary>
		/// Each setter writes the file at once here, while Unity saves on Save or when the player
		/// quits.
		/// </summary>
		public static void SetInt(string key, int v) { Prefs[key] = v.ToString(); Save(); }
		public static void SetFloat(string key, float v) { Prefs[key] = v.ToString(System.Globalization.CultureInfo.InvariantCulture); Save(); }
		public static void SetString(string key, string v) { Prefs[key] = v; Save(); }
		public static void DeleteKey(string key) { Prefs.Remove(key); Save(); }
		public static void DeleteAll() { Prefs.Clear(); Save(); }
		public static void Save()
		{
			string f = FilePath;
			if (!string.IsNullOrEmpty(f))
				File.WriteAllLines(f, Prefs.Select(p => p.Key + "=" + p.Value));
		}
	}
}
