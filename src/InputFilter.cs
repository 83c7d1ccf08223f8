/*
 * Turns mouse buttons 0 and 1 into one input state per frame, advanced by calling Update once per
 * frame. Each state moves on or falls back depending on whether either button is down. TAP and
 * HOLD call DragEval, which switches to a drag-begin state once the pointer leaves a 5-pixel box
 * around the press point. The drag states then call ScrnMoveDeltaEval, which stores each frame's
 * movement as a fraction of the screen. Right-button drags use the states ending in 2. Callers
 * read curState and scrnMoveDelta after Update.
 */
using UnityEngine;

/// <summary>
/// [Editor専用]
/// PointUp, PointDown, Dragを分離して取得できる
/// </summary>
public class InputFilter {
	public enum INPUT_STATE {	// インプットの状態
		IDLE = 0,
		TAP,
		HOLD_BEGIN,
		HOLD,
		RELEASE,
		DRAG_BEGIN,
		DRAG,
		DROP,
		DRAG_BEGIN2,
		DRAG2,
		DROP2
	};
	/// <summary>
	/// Seconds a press must stay in TAP before HOLD_BEGIN. The time is added only after the check,
	/// so the switch comes one frame after the total passes 0.25.
	/// </summary>
	const float	TIME_HOLD = 0.25f;
	private	INPUT_STATE	mCurInputState = INPUT_STATE.IDLE;	// 現在の入力状態

	private	Vector2		mPosTapPrev = Vector2.zero;			// 前回のマウス位置
	private	Vector2		mScrnPosCur = Vector2.zero;			// 現在のマウス位置
	private	Vector2		mScrnMoveDelta = Vector2.zero;		// 画面移動量
	
	private	float		mElapsedTime = 0;	// タップし始めた時から経過した時間
	
	/// <summary>
	/// Scales the normalized drag delta. For example, 2.0 turns a move of half the screen width
	/// into 1.0.
	/// </summary>
	private float 		mDragVel = 1.0f;		// ドラッグ速度
	
	
	/// <summary>
	/// 画面上の現在のポインタ位置を取得
	/// </summary>
	public Vector2 scrnPosCur {get{return Input.mousePosition;}}
	
	/// <summary>
	/// 1ドラッグ処理の画面移動量取得
	/// </summary>
	public Vector2 scrnMoveDelta {get{return mScrnMoveDelta;}}
	
	/// <summary>
	/// ドラッグ加速度の指定
	/// </summary>
	public float dragVel {
		set{mDragVel = value;}
	}

	public INPUT_STATE curState {
		get { return mCurInputState; }
	}
	
	
	// 更新
	public void Update() {
		
		Vector2 tMousePos = Input.mousePosition;	// マウスPos
		bool	tButton0 = Input.GetMouseButton(0);	// マウスボタン 1
		bool	tButton1 = Input.GetMouseButton(1);	// マウスボタン 2
		// Either button counts as a press, and tButton1 alone decides whether a drag takes the
		// right-button states.
		bool 	tButton = tButton0 || tButton1;
		
		switch(mCurInputState) {
		case INPUT_STATE.IDLE:		// 未クリック中
			if( tButton == true ) {
				mCurInputState = INPUT_STATE.TAP;		// タップTAP
				// mScrnPosCur holds the press point, and DragEval measures the 5-pixel box against
				// it.
				mScrnPosCur = Input.mousePosition;		// 現在のマウス座標
				mPosTapPrev = mScrnPosCur;
			}
			// The press timer restarts on every idle frame, so each press from IDLE is timed from
			// zero.
			mElapsedTime = 0f;
			break;
		case INPUT_STATE.TAP:											// クリックタップ中
            if (tButton) {
				// ホールド状態判定
				// クリックし始めてから一定時間経過?				
				if( mElapsedTime > TIME_HOLD ){
					mCurInputState = INPUT_STATE.HOLD_BEGIN;
				}else{
					mElapsedTime += Time.deltaTime;
				}
				// ドラッグ開始境界判定
				DragEval (tMousePos, tButton1);
			} else {
				mCurInputState = INPUT_STATE.RELEASE;		// リリース
			}
			break;
		// HOLD_BEGIN lasts exactly one frame, so a caller sees it once per hold.
		case INPUT_STATE.HOLD_BEGIN:				// ホールド開始.
			mCurInputState = INPUT_STATE.HOLD;
			break;
		case INPUT_STATE.HOLD:						// ホールド中
			if( tButton == true ){
				
				DragEval(tMousePos, tButton1);
				
			}else{
				mCurInputState = INPUT_STATE.RELEASE;		// リリース
			}
			break;
		// RELEASE lasts one frame. A button already down again goes straight to TAP without
		// passing IDLE, so mElapsedTime is not reset for that press.
		case INPUT_STATE.RELEASE:
			if( tButton == true )	mCurInputState = INPUT_STATE.TAP;
			else 					mCurInputState = INPUT_STATE.IDLE;
			break;
		case INPUT_STATE.DRAG_BEGIN:
		case INPUT_STATE.DRAG_BEGIN2:
			if (tButton == true) {
				// The drag variant is chosen from the right button's state in this frame. The
				// origin is reset to the current pointer, so the first DRAG delta is measured from
				// here.
				mCurInputState = tButton1 ? INPUT_STATE.DRAG2 : INPUT_STATE.DRAG;
				mScrnPosCur = tMousePos;
			}else{
				EvalDrop();
			}
			break;
		case INPUT_STATE.DRAG:
		case INPUT_STATE.DRAG2:
			if (tButton == true) {
				ScrnMoveDeltaEval (tMousePos);
			}else{
				EvalDrop();
			}
			break;
		case INPUT_STATE.DROP:
		case INPUT_STATE.DROP2:
			// ドロップ直後は再度ドラッグかタップに遷移
			if (tButton == true) {
				// After a drop, a new press restarts from TAP with the origin at the current
				// pointer.
				mCurInputState = INPUT_STATE.TAP;
				mScrnPosCur = tMousePos;
			} else {
				mCurInputState = INPUT_STATE.IDLE;
			}
			break;
		}
	}
	
	
	/// <summary>
	/// ドラッグ境界の判定
	/// </summary>
	private void DragEval(Vector2 curMousePos, bool isRightBtn) {
		// ドラッグ開始境界のテスト
		float tDifPx = Mathf.Abs(curMousePos.x - mPosTapPrev.x);
		float tDifPy = Mathf.Abs(curMousePos.y - mPosTapPrev.y);
		tDifPx = Mathf.Abs(mScrnPosCur.x - curMousePos.x);
		tDifPy = Mathf.Abs(mScrnPosCur.y - curMousePos.y);
		if( tDifPx < 5 && tDifPy < 5 )		// 5px以上動かしてない?
			return;
		
		// ドラッグ開始境界通過
		mCurInputState = isRightBtn ? INPUT_STATE.DRAG_BEGIN2 : INPUT_STATE.DRAG_BEGIN;
		
		ScrnMoveDeltaEval (curMousePos);
	}
	
	/// <summary>
	/// mScrnMoveDelta is written only here, so outside drag frames it keeps its last value.
	/// mScrnPosCur moves along each time, so every call yields the movement since the previous
	/// call.
	/// </summary>
	private void ScrnMoveDeltaEval(Vector2 curMousePos) {
		// For example, on an 800x600 screen a move of (40,-30) pixels gives (0.05,-0.05), times
		// mDragVel.
		mScrnMoveDelta = ScrnPosNormalizedGet(curMousePos - mScrnPosCur) * mDragVel;
		mScrnPosCur = curMousePos;
	}
	
	private void EvalDrop() {
		// DRAG2 gives DROP2, and any other state gives DROP.
		mCurInputState = mCurInputState == INPUT_STATE.DRAG2 ? INPUT_STATE.DROP2 : INPUT_STATE.DROP;
	}
	
	/// <summary>
	/// スクリーン座標を画面サイズで正規化
	/// </summary>
	public Vector2 ScrnPosNormalizedGet(Vector2 pos) {
		// Dividing by the screen size maps on-screen pixel coordinates into 0..1 on each axis.
		pos.x /= Screen.width;
		pos.y /= Screen.height;
		return pos;
	}
	
	/// <summary>
	/// デバッグ用のGUI描画
	/// </summary>
	public void OnGUI(){
		GUI.Label(new Rect(0,0,400,50), "INPUT:" + mCurInputState);
	}
}
