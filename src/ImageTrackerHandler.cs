/*
 * Passes Vuforia tracking callbacks on as plain C# events. Start finds the TrackableBehaviour on
 * the same GameObject and registers this handler. Each reported state change then raises found or
 * lost with the trackable's name, which lets a scan scene listen without touching Vuforia itself.
 */
using UnityEngine;
using Vuforia;
using System;

public class ImageTrackerHandler : MonoBehaviour, ITrackableEventHandler
{
    private TrackableBehaviour mTrackableBehaviour;

    #region Callbacks
    public event Action<string> mOnTrackerFound;
    public event Action<string> mOnTrackerLost;
    #endregion
    
    void Start()
    {
        mTrackableBehaviour = GetComponent<TrackableBehaviour>();
        mTrackableBehaviour.RegisterTrackableEventHandler(this);
    }

    /// <summary>
    /// Implementation of the ITrackableEventHandler function called when the
    /// tracking state changes.
    /// </summary>
    public void OnTrackableStateChanged(
        TrackableBehaviour.Status previousStatus,
        TrackableBehaviour.Status newStatus)
    {       
        // DETECTED, TRACKED and EXTENDED_TRACKED all count as found. Every other status raises
        // lost, even for a target that was never found.
        if (newStatus == TrackableBehaviour.Status.DETECTED ||
            newStatus == TrackableBehaviour.Status.TRACKED ||
            newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
        {
            if(mOnTrackerFound != null)
            {
                mOnTrackerFound(mTrackableBehaviour.TrackableName);
            }
        }
        else
        {
            if(mOnTrackerLost != null)
            {
                mOnTrackerLost(mTrackableBehaviour.TrackableName);
            }
        }
    }
     
}
