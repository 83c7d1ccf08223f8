using UnityEngine;

/// <summary>
/// Holds a label string set in the editor and read only through label.
/// </summary>
[System.Serializable]
public class VersionLbl : ScriptableObject
{
	[SerializeField]
	private string mLbl;

	public string label{ get{return mLbl;}}
}
