using UnityEngine;


/// <summary>
/// タッチ状態
/// </summary>
public class TouchInfo {

	private	Vector2 mPos;
	private	Vector2 mPosPrev;
	private	Vector2 mPosDelta;
	private	float	mDelta;

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	/// <param name="pos">今回の位置.</param>
	/// <param name="posPrev">前回の位置.</param>
	public TouchInfo(Vector2 pos, Vector2 posPrev){
		mPos = pos;
		mPosPrev = posPrev;
		// posDelta is worked out once in the constructor, so it stays fixed even if the same
		// values are read again later.
		mPosDelta = pos - posPrev;
		// This is the length of posDelta, given in whatever units the positions were passed in.
		mDelta = mPosDelta.magnitude;
	}

	/// <summary>
	/// 今回の位置
	/// </summary>
	public Vector2 pos{ get {return mPos;} }

	public Vector2 posPrev{get{return mPosPrev;}}
	public Vector2 posDelta{get{return mPosDelta;}}
	public float   delta{ get{ return mDelta; } }
}
