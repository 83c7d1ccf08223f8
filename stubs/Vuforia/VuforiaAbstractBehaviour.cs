// Stand-in for the Vuforia SDK's AR camera (VuforiaAbstractBehaviour), its IUnityPlayer players and VuforiaRuntimeUtilities: the camera "sees" the image target named by VUFORIA_SEEN_TARGET, for as long as it is set.
using System;
using UnityEngine;

namespace Vuforia
{
	public interface IUnityPlayer { }
	public class NullUnityPlayer : IUnityPlayer { }
	public class AndroidUnityPlayer : IUnityPlayer { }
	public class IOSUnityPlayer : IUnityPlayer { }
	public class PlayModeUnityPlayer : IUnityPlayer { }
	public class WSAUnityPlayer : IUnityPlayer { }

	public static class VuforiaRuntimeUtilities
	{
		// The stand-in camera is always there; this is a player build, not the editor's play mode, and not Windows Store.
		public static bool IsVuforiaEnabled() { return true; }
		public static bool IsPlayMode() { return false; }
		public static bool IsWSARuntime() { return false; }
	}

	public class VuforiaAbstractBehaviour : MonoBehaviour
	{
		IUnityPlayer mPlayer;

		public void SetUnityPlayerImplementation(IUnityPlayer player) { mPlayer = player; }

		protected virtual void Awake() { }

		// Each frame the camera looks: each enabled target bearing the seen name is detected, then tracked; a found
		// target no longer seen is lost.
		void Update()
		{
			string seen = Environment.GetEnvironmentVariable("VUFORIA_SEEN_TARGET");
			foreach (TrackableBehaviour t in FindObjectsOfType<TrackableBehaviour>())
			{
				bool isSeen = !string.IsNullOrEmpty(seen) && t.TrackableName == seen;
				if (isSeen && t.status == TrackableBehaviour.Status.NOT_FOUND)
				{
					t.StatusSet(TrackableBehaviour.Status.DETECTED);
					t.StatusSet(TrackableBehaviour.Status.TRACKED);
				}
				else if (!isSeen && t.status != TrackableBehaviour.Status.NOT_FOUND)
					t.StatusSet(TrackableBehaviour.Status.NOT_FOUND);
			}
		}
	}
}
