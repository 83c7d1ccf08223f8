// Stand-in for Unity's ParticleSystem, Animator, NavMesh/NavMeshAgent, WebCamTexture, Gizmos, GUI, Event and UnityException (UnityEngine):
// plain holders of what is set on them, with their clocks on Time.time; nothing is drawn, simulated or captured.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// Emission runs for duration seconds (forever when looping); each particle lives startLifetime seconds.
	// Unity's defaults for a new system; nothing plays until Play (the host sends no messages to engine components).
	public class ParticleSystem : Component
	{
		bool mPlaying;
		float mStart;
		float mEmitEnd = float.NegativeInfinity;

		public float duration { get; set; } = 5f;
		public bool loop { get; set; } = true;
		public float startLifetime { get; set; } = 5f;

		float EmitEnd { get { return mPlaying ? (loop ? float.PositiveInfinity : mStart + duration) : mEmitEnd; } }
		public bool isPlaying { get { return mPlaying && Time.time < EmitEnd; } }
		public bool IsAlive() { return isPlaying || Time.time < EmitEnd + startLifetime; }

		public void Play()
		{
			if (!isPlaying)
				mStart = Time.time;
			mPlaying = true;
		}
		public void Stop()
		{
			if (mPlaying)
				mEmitEnd = Mathf.Min(EmitEnd, Time.time);
			mPlaying = false;
		}
		// Removes the live particles; a playing system goes on emitting.
		public void Clear()
		{
			if (!mPlaying)
				mEmitEnd = float.NegativeInfinity;
		}
		// Fast-forwards t seconds (from zero when restart) and leaves the system paused.
		public void Simulate(float t, bool withChildren, bool restart)
		{
			mPlaying = false;
			mEmitEnd = t > 0f ? Time.time : float.NegativeInfinity;
		}
	}

	public struct AnimatorStateInfo
	{
		internal string mName;
		public bool IsName(string name) { return mName == name; }
		// With no controller the state has no length to play through.
		public float normalizedTime { get { return 0f; } }
	}

	// No controller: parameters are kept as set, and no state is ever entered.
	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> mParams = new Dictionary<string, object>();
		public void SetBool(string name, bool value) { mParams[name] = value; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { mName = "" }; }
	}

	public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

	public class NavMeshPath
	{
		public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
	}

	// No navigation mesh is baked in the stand-in, so no path can be found.
	public static class NavMesh
	{
		internal const int AllAreas = -1;
		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
		{
			path.status = NavMeshPathStatus.PathInvalid;
			return false;
		}
	}

	// Holds its destination; the agent does not move (there is no navigation mesh).
	public class NavMeshAgent : Behaviour
	{
		Vector3 mDest;
		bool mHasPath;
		public Vector3 destination
		{
			get { return mHasPath ? mDest : transform.position; }
			set { mDest = value; mHasPath = true; }
		}
		public float remainingDistance { get { return mHasPath ? Vector3.Distance(transform.position, mDest) : 0f; } }
		public float stoppingDistance { get; set; }
		public int areaMask { get; set; } = NavMesh.AllAreas;
		public void Stop() { }
		public void Resume() { }
	}

	public struct WebCamDevice
	{
		public string name { get; internal set; }
		public bool isFrontFacing { get; internal set; }
	}

	// The stand-in machine has no camera: no devices, and a texture that never gets a frame.
	public class WebCamTexture : Texture
	{
		protected WebCamTexture() { }
		public WebCamTexture(int requestedWidth, int requestedHeight, int requestedFPS) : this("", requestedWidth, requestedHeight, requestedFPS) { }
		// Until a first frame arrives, Unity reports 16x16.
		public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS) { mWidth = mHeight = 16; }
		public static WebCamDevice[] devices { get { return new WebCamDevice[0]; } }
		public bool isPlaying { get; private set; }
		public bool didUpdateThisFrame { get { return false; } }
		public bool videoVerticallyMirrored { get { return false; } }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}

	public enum EventType { MouseDown = 0, MouseUp = 1, Repaint = 7, Layout = 8 }

	// The immediate-mode GUI event; none is current, as the stand-in player runs no OnGUI pass.
	public class Event
	{
		public static Event current { get; internal set; }
		public EventType type { get; set; }
	}

	// Immediate-mode GUI draws nothing; no button is ever pressed.
	public static class GUI
	{
		public static void Label(Rect position, string text) { }
		public static bool Button(Rect position, string text) { return false; }
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}
}
