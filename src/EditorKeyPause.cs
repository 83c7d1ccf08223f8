/*
 * Pauses the running editor through Debug.Break whenever P goes down.
 */
using UnityEngine;

/// <summary>
/// エディタでKeyを押したらDebug.Breakするスクリプト
/// </summary>
public class EditorKeyPause : MonoBehaviour {
	
	void	Update(){
		if( Input.GetKeyDown(KeyCode.P) == true ){ 
            Debug.Break();
		}
	}
}
