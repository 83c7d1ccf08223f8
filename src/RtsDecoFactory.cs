/*
 * Instantiates the prefab at the DECORATIONS value's integer index at startPos, then applies rot
 * as Euler angles; an unset prefab logs an error and returns null.
 */
using UnityEngine;

public class RtsDecoFactory : MonoBehaviour {

	[SerializeField] [EnumArrayMap(typeof(DECORATIONS))]
	private RtsObjectDeco[] mPrefabs;

	public RtsObjectDeco DecoCreate(DECORATIONS type, Vector3 startPos, Vector3 rot){
		int i       = (int)type;

		if(mPrefabs[i] == null){
			Debug.LogError(type + " DECO PREFAB NOT SET");
			return null;
		}

		RtsObjectDeco deco = null;

		deco = GameObject.Instantiate(mPrefabs[i], startPos, Quaternion.identity);
		deco.transform.rotation = Quaternion.Euler(rot);

		return deco;
	}
}
