// Stand-in for Unity's Input and Screen: the screen has a fixed size; input comes from a queue of frame states that
// play/ or a test fills (Input.Queue), one state consumed at the start of each frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
		public int tapCount { get; set; }
	}

	public class InputState
	{
		public Vector3 mousePosition;
		public bool[] mouseButtons = new bool[3];
		public Touch[] touches = new Touch[0];
		public HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public Dictionary<string, float> axes = new Dictionary<string, float>();
		public Vector3 acceleration;
	}

	public static class Input
	{
		static readonly Queue<InputState> sQueue = new Queue<InputState>();
		static InputState sCur = new InputState(), sPrev = new InputState();

		public static void Queue(InputState s) { sQueue.Enqueue(s); }
		// A press and release of the first mouse button at a screen point, over two frames.
		public static void QueueClick(Vector3 screenPos)
		{
			InputState down = new InputState { mousePosition = screenPos };
			down.mouseButtons[0] = true;
			Queue(down);
			Queue(new InputState { mousePosition = screenPos });
		}
		internal static void FrameBegin()
		{
			sPrev = sCur;
			if (sQueue.Count > 0)
				sCur = sQueue.Dequeue();
			else
				sCur = new InputState { mousePosition = sCur.mousePosition, acceleration = sCur.acceleration };
		}
		internal static void Clear() { sQueue.Clear(); sCur = new InputState(); sPrev = new InputState(); }

		public static Vector3 mousePosition { get { return sCur.mousePosition; } }
		public static bool GetMouseButton(int b) { return sCur.mouseButtons[b]; }
		public static bool GetMouseButtonDown(int b) { return sCur.mouseButtons[b] && !sPrev.mouseButtons[b]; }
		public static bool GetMouseButtonUp(int b) { return !sCur.mouseButtons[b] && sPrev.mouseButtons[b]; }
		public static int touchCount { get { return sCur.touches.Length; } }
		public static Touch GetTouch(int i) { return sCur.touches[i]; }
		public static Touch[] touches { get { return sCur.touches; } }
		public static bool GetKey(KeyCode k) { return sCur.keys.Contains(k); }
		public static bool GetKeyDown(KeyCode k) { return sCur.keys.Contains(k) && !sPrev.keys.Contains(k); }
		public static bool GetKeyUp(KeyCode k) { return !sCur.keys.Contains(k) && sPrev.keys.Contains(k); }
		/// <summary>
		/// An axis name that was never set gives 0 in this stub, unlike Unity, which throws an
		/// ArgumentException for an axis that is not set up.
		/// </summary>
		public static float GetAxis(string name) { return sCur.axes.TryGetValue(name, out float v) ? v : 0f; }
		public static Vector3 acceleration { get { return sCur.acceleration; } }
		public static bool multiTouchEnabled { get; set; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }

	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static float dpi { get { return 96f; } }
		/// <summary>
		/// Starts at 0 here, whereas Unity's starts at SleepTimeout.SystemSetting.
		/// </summary>
		public static int sleepTimeout { get; set; }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
	}
}
