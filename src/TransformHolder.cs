using UnityEngine;

/// <summary>
/// A ScriptableObject asset that stores a position and rotation, set together by Init.
/// </summary>
public class TransformHolder : ScriptableObject 
{
	[SerializeField]
	public Vector3 mPos;
	[SerializeField]
	public Quaternion mRot;

	public Vector3 pos{ get { return mPos; } }
	public Quaternion rot{ get { return mRot; } }

	public void Init(Vector3 pos, Quaternion rot)
	{
		mPos = pos;
		mRot = rot;
	}
}
