using UnityEngine;

/// <summary>
/// A MonoBehaviour whose Awake and Start do nothing.
/// </summary>
public class SceneKochavaTest : MonoBehaviour {

	void Awake () {
		
	}

	void Start () {
	}
}
