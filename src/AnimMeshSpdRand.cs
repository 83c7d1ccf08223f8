using UnityEngine;

/// <summary>
/// Gives each animated mesh LOD under this object a random speed multiplier between 0.25 and 1 at
/// start.
/// </summary>
public class AnimMeshSpdRand : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
		AnimMeshLODBase[] amLods = GetComponentsInChildren<AnimMeshLODBase> ();
		for (int i = 0; i < amLods.Length; ++i)
		{
			amLods[i].spdMultiplier = Random.Range(0.25f, 1.0f); 
		}
	}
}
