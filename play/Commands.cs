// The player's hands and eyes: turns typed commands into touches and clicks through the Input and tk2d stand-ins,
// and prints what the screen shows. play/ reads them from its standard input; tests run them the same way.
//   wait S | click NAME | hold NAME S | tap X Y | tap NAME | drag FROM TO (each X Y or NAME) | pinch X Y FROM TO
//   type TEXT | screen | tilt X Y Z
//   server status N | server admin SECONDS TEXT | server drop | server online ID
// NAME is a GameObject's name, or a path of names joined by '/' that ends in it (its ancestors, in order); click and
// hold take NAME#N for the Nth active item of that name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using SmartFoxStandIn;
using UnityEngine;

public static class Commands
{
	const int DRAG_STEP_PX = 8;
	const int DRAG_SETTLE_FRAMES = 12;

	// Runs one command; what can't be done is returned as one line, null when it was done.
	public static string Run(string line)
	{
		string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#"))
			return null;
		string rest = line.Trim().Substring(w[0].Length).Trim();
		try
		{
			switch (w[0])
			{
				case "wait": UnityHost.Run(Num(w, 1)); return null;
				case "click": return ItemTouch(rest, 0f);
				case "hold": return ItemTouch(string.Join(" ", w.Skip(1).Take(w.Length - 2)), Num(w, w.Length - 1));
				case "tap": return Tap(w);
				case "drag": return Drag(w);
				case "pinch": return Pinch(w);
				case "type": return Type(rest);
				case "tilt": return Tilt(w);
				case "screen": Console.Write(ScreenGet()); return null;
				case "server": return Server(w);
			}
			return "unknown command: " + w[0];
		}
		catch (FormatException) { return "not a number in: " + line.Trim(); }
		catch (IndexOutOfRangeException) { return "too few words in: " + line.Trim(); }
		finally { tk2dUIManager.TouchTargetSet(null); }
	}

	static float Num(string[] w, int i) { return float.Parse(w[i], CultureInfo.InvariantCulture); }

	//--- touches
	static void Frame(Vector2 pos, TouchPhase phase)
	{
		InputState s = new InputState { mousePosition = pos, acceleration = Input.acceleration };
		s.mouseButtons[0] = phase != TouchPhase.Ended;
		s.touches = new[] { new Touch { position = pos, phase = phase, tapCount = 1 } };
		Input.Queue(s);
		UnityHost.Step();
	}

	static void Touch(Vector2 from, Vector2 to, float holdSeconds)
	{
		Frame(from, TouchPhase.Began);
		int steps = Mathf.CeilToInt(Vector2.Distance(from, to) / DRAG_STEP_PX);
		for (int i = 1; i <= steps; i++)
			Frame(from + (to - from) * ((float)i / steps), TouchPhase.Moved);
		int still = steps > 0 ? DRAG_SETTLE_FRAMES : (int)Math.Round(holdSeconds / UnityHost.FRAME_STEP);
		for (int i = 0; i < still; i++)
			Frame(to, TouchPhase.Stationary);
		Frame(to, TouchPhase.Ended);
		UnityHost.Step();
	}

	// A touch on a UI item: pressed, held, released over it (a click).
	static string ItemTouch(string name, float holdSeconds)
	{
		string why = ItemFind(name, out tk2dUIItem item);
		if (why != null)
			return why;
		tk2dUIManager.Instance.enabled = true;
		tk2dUIManager.TouchTargetSet(item);
		Vector2 pos = ScreenPointGet(item.gameObject);
		Touch(pos, pos, holdSeconds);
		return null;
	}

	static string Tap(string[] w)
	{
		string why = PointGet(w, 1, out Vector2 pos, out _);
		if (why != null)
			return why;
		Touch(pos, pos, 0f);
		return null;
	}

	static string Drag(string[] w)
	{
		Vector2 to = Vector2.zero;
		string why = PointGet(w, 1, out Vector2 from, out int next) ?? PointGet(w, next, out to, out _);
		if (why != null)
			return why;
		// A drag that starts on a UI item presses it (a deploy slot dragged onto the terrain).
		tk2dUIItem item = float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out _) ? null : ObjectsFind(w[1]).Select(g => g.GetComponent<tk2dUIItem>()).FirstOrDefault(i => i != null && i.isActiveAndEnabled);
		tk2dUIManager.TouchTargetSet(item);
		Touch(from, to, 0f);
		return null;
	}

	// Two fingers about a screen point, one above the other, moved from FROM to TO pixels apart (a zoom).
	static string Pinch(string[] w)
	{
		Vector2 at = new Vector2(Num(w, 1), Num(w, 2));
		float from = Num(w, 3) * 0.5f, to = Num(w, 4) * 0.5f;
		int steps = Mathf.Max(1, Mathf.CeilToInt(Mathf.Abs(to - from) / DRAG_STEP_PX));
		for (int i = 0; i <= steps; i++)
			Frame2(at, from + (to - from) * i / steps, i == 0 ? TouchPhase.Began : TouchPhase.Moved);
		Frame2(at, to, TouchPhase.Ended);
		UnityHost.Step();
		return null;
	}

	static void Frame2(Vector2 at, float half, TouchPhase phase)
	{
		InputState s = new InputState { mousePosition = at };
		s.touches = new[] { new Touch { position = at + new Vector2(0f, half), phase = phase, tapCount = 1 }, new Touch { fingerId = 1, position = at - new Vector2(0f, half), phase = phase, tapCount = 1 } };
		Input.Queue(s);
		UnityHost.Step();
	}

	// A screen point: X Y, or the NAME of an object where the camera sees it (a UI item's through the UI camera).
	static string PointGet(string[] w, int i, out Vector2 pos, out int next)
	{
		pos = Vector2.zero;
		if (float.TryParse(w[i], NumberStyles.Float, CultureInfo.InvariantCulture, out float x))
		{
			pos = new Vector2(x, Num(w, i + 1));
			next = i + 2;
			return null;
		}
		next = i + 1;
		GameObject go = ObjectsFind(w[i]).FirstOrDefault(g => g.activeInHierarchy);
		if (go == null)
			return "no active object named " + w[i];
		pos = ScreenPointGet(go);
		return null;
	}

	static Vector2 ScreenPointGet(GameObject go)
	{
		Camera cam = go.GetComponent<tk2dUIItem>() != null && tk2dCamera.Instance != null ? tk2dCamera.Instance.UnityCamera : Camera.main;
		return cam != null ? (Vector2)cam.WorldToScreenPoint(go.transform.position) : new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
	}

	// The device held at a tilt (the accelerometer's reading) until the next tilt.
	static string Tilt(string[] w)
	{
		Input.Queue(new InputState { mousePosition = Input.mousePosition, acceleration = new Vector3(Num(w, 1), Num(w, 2), Num(w, 3)) });
		UnityHost.Step();
		return null;
	}

	static string Type(string text)
	{
		tk2dUITextInput[] inputs = UnityEngine.Object.FindObjectsOfType<tk2dUITextInput>();
		if (inputs.Length != 1)
			return inputs.Length + " active text inputs, not one";
		inputs[0].Text = text;
		UnityHost.Step();
		return null;
	}

	//--- finding by name or path
	static IEnumerable<GameObject> Tree(GameObject go)
	{
		yield return go;
		for (int i = 0; i < go.transform.childCount; i++)
			foreach (GameObject c in Tree(go.transform.GetChild(i).gameObject))
				yield return c;
	}

	public static IEnumerable<GameObject> ObjectsFind(string path)
	{
		string[] names = path.Split('/');
		foreach (GameObject go in UnityHost.RootsGet().SelectMany(Tree))
		{
			if (go.name != names[names.Length - 1])
				continue;
			int n = names.Length - 2;
			for (Transform t = go.transform.parent; t != null && n >= 0; t = t.parent)
				if (t.name == names[n])
					n--;
			if (n < 0)
				yield return go;
		}
	}

	static string PathGet(GameObject go)
	{
		string p = go.name;
		for (Transform t = go.transform.parent; t != null; t = t.parent)
			p = t.name + "/" + p;
		return p;
	}

	// NAME#N: the Nth of the items of that name the screen shows, in its order (the rows of a list).
	static string ItemFind(string name, out tk2dUIItem item)
	{
		item = null;
		int hash = name.LastIndexOf('#'), nth = 0;
		if (hash > 0 && int.TryParse(name.Substring(hash + 1), NumberStyles.None, CultureInfo.InvariantCulture, out nth))
			name = name.Substring(0, hash);
		tk2dUIItem[] all = ObjectsFind(name).Select(g => g.GetComponent<tk2dUIItem>()).Where(i => i != null).ToArray();
		tk2dUIItem[] live = all.Where(i => i.isActiveAndEnabled).ToArray();
		if (nth > 0)
		{
			live = live.Where(i => Shows(i.gameObject)).ToArray();
			live = live.Length >= nth ? new[] { live[nth - 1] } : new tk2dUIItem[0];
		}
		if (live.Length == 1)
			item = live[0];
		else if (live.Length > 1)
			return live.Length + " active items named " + name + ": " + string.Join(", ", live.Take(4).Select(i => PathGet(i.gameObject)));
		else if (all.Length > 0)
			return "the item " + name + " is inactive or disabled";
		else
			return "no item named " + name;
		return null;
	}

	//--- the screen: each active window or panel, its active labels' text and its active, enabled items
	public static string ScreenGet()
	{
		StringBuilder sb = new StringBuilder();
		foreach (GameObject root in UnityHost.RootsGet())
			ScreenAdd(sb, root, 0);
		return sb.ToString();
	}

	static bool IsWindow(GameObject go)
	{
		return go.GetComponents<MonoBehaviour>().Any(c => c.GetType().Name.StartsWith("Wnd") || c.GetType().Name.Contains("Panel") || c.GetType().Name.Contains("Hud", StringComparison.OrdinalIgnoreCase));
	}

	// An item whose own sprite is faded out (a radar blip between sweeps) is not seen.
	static bool Shows(GameObject g)
	{
		tk2dTextMesh lbl = g.GetComponent<tk2dTextMesh>();
		tk2dUIItem item = g.GetComponent<tk2dUIItem>();
		tk2dBaseSprite sprite = g.GetComponent<tk2dBaseSprite>();
		return g.activeInHierarchy && (lbl != null && lbl.enabled && lbl.text.Length > 0 || item != null && item.enabled && !(sprite != null && sprite.color.a < 0.01f));
	}

	static void ScreenAdd(StringBuilder sb, GameObject go, int depth)
	{
		if (!go.activeInHierarchy)
			return;
		bool shown = Shows(go) || IsWindow(go) && Tree(go).Any(Shows);
		if (shown)
		{
			tk2dTextMesh lbl = go.GetComponent<tk2dTextMesh>();
			sb.Append(new string(' ', depth * 2)).Append(go.GetComponent<tk2dUIItem>()?.enabled == true && Shows(go) ? "[" + go.name + "]" : go.name);
			if (lbl != null && lbl.enabled && lbl.text.Length > 0)
				sb.Append(" \"").Append(lbl.text.Replace("\n", "\\n")).Append('"');
			// An item's sprite, where the code picks one by name (a radar blip's kind).
			string sprite = go.GetComponent<tk2dUIItem>() != null ? go.GetComponent<tk2dBaseSprite>()?.CurrentSprite.name : null;
			if (!string.IsNullOrEmpty(sprite))
				sb.Append(" <").Append(sprite).Append('>');
			sb.AppendLine();
		}
		for (int i = 0; i < go.transform.childCount; i++)
			ScreenAdd(sb, go.transform.GetChild(i).gameObject, shown ? depth + 1 : depth);
	}

	//--- the server operator's console
	static string Server(string[] w)
	{
		GameServerStandIn server = GameServerStandIn.Instance;
		switch (w[1])
		{
			case "status": server.ServerStatusSet(((int)Num(w, 2)).ToString(CultureInfo.InvariantCulture)); break;
			case "admin": server.AdminMessageSend("1;" + string.Join(" ", w.Skip(3)) + ";" + (int)Num(w, 2)); break;
			case "drop": server.ConnectionsDrop("dropped by the operator"); break;
			case "online":
				// another device signs in as that player (it stays online; its replies go nowhere)
				GameServerStandIn.Session other = server.Connect((type, kv) => { });
				server.CryptoInit(other);
				server.Login(other, w[2], "OneForce");
				break;
			default: return "unknown server command: " + w[1];
		}
		UnityHost.Step();
		return null;
	}
}
