// Stand-in for the Vuforia SDK's TrackableBehaviour and ITrackableEventHandler: a named target that tells its handlers when the AR camera finds it.
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
	public interface ITrackableEventHandler
	{
		void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
	}

	public class TrackableBehaviour : MonoBehaviour
	{
		public enum Status { NOT_FOUND, DETECTED, TRACKED, EXTENDED_TRACKED }

		readonly List<ITrackableEventHandler> mHandlers = new List<ITrackableEventHandler>();
		Status mStatus = Status.NOT_FOUND;

		internal Status status { get { return mStatus; } }

		// The image target's name, as the AR camera knows it: scene data.
		[SerializeField] string mTrackableName = "";

		public string TrackableName { get { return mTrackableName; } }

		// A handler that registers after the target was found is told at once.
		public void RegisterTrackableEventHandler(ITrackableEventHandler handler)
		{
			mHandlers.Add(handler);
			if (mStatus != Status.NOT_FOUND)
				handler.OnTrackableStateChanged(Status.NOT_FOUND, mStatus);
		}

		internal void StatusSet(Status status)
		{
			Status prev = mStatus;
			mStatus = status;
			foreach (ITrackableEventHandler h in mHandlers.ToArray())
				h.OnTrackableStateChanged(prev, status);
		}
	}
}
