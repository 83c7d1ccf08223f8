/*
 * Turns Vuforia tracking on or off with one flag: every TrackableBehaviour under the targets
 * object and the AR camera object follow it, and Start turns them on.
 */
using UnityEngine;
using Vuforia;

public class ARManager : MonoBehaviour {

	public GameObject targets;
	public GameObject arcamera;
	// Use this for initialization
	void Start () {
		toggleAR(true);
	}

    public void toggleAR(bool enable)
    {
		//AR Stuff Hide/Show
		TrackableBehaviour[] trackables = targets.GetComponentsInChildren<TrackableBehaviour>();
		foreach(TrackableBehaviour trackable in trackables)
		{
			trackable.enabled=enable;
		}

		arcamera.SetActive(enable);
    }
}
