/*
 * Turns the frame's touches into gesture states each time Update is called. One finger moves
 * through tap, hold, drag and swipe states. Two fingers move through pinch, rotate and double
 * drag, and releases pass through short release states back to IDLE. Update first clears the
 * outputs deltaMove and deltaRange, then passes one-finger frames to Touch1Eval and two-finger
 * frames to Touch2Eval. Positions are normalized by screen size before deltas are taken. Averages
 * of buffered deltas decide swipes and the first two-finger gesture, and swipes are also pushed to
 * mOnSwipe subscribers.
 */
using UnityEngine;
using System;

/// <summary>
///  スマホ用タッチ入力フィルタ
/// </summary>
public class InputFilterTouch {
	static InputFilterTouch	mInstance = null;
	/// <summary>
	/// Creates the shared instance on the first read.
	/// </summary>
	public static InputFilterTouch instance{
		get{
			if( mInstance == null )
				mInstance = new InputFilterTouch();
			return mInstance;
		}
	}

	/// <summary>
	/// Receives the averaged swipe delta in normalized screen units. One-finger swipes are scaled
	/// by 1.1, and two-finger swipes have any component above 0.1 capped at 0.1.
	/// </summary>
	public	event Action<Vector2>	mOnSwipe;
	
	public enum TOUCH_STATE {	// タッチ状態
		IDLE = 0,
		TOUCHBEGIN,
		TAP,
		HOLD_BEGIN,
		HOLD,
		HOLD_RELEASE,
		DRAG_BEGIN,
		DRAG,
		SWIPE,
		DROP,
		
		TOUCH2IDLE,
		TOUCH2BEGIN,
		PINCH,
		ROTATE,
		DOUBLE_DRAG,
		TOUCH2RELEASE,
		TOUCH2SWIPE
	};
	/// <summary>
	/// One value serves as the tap window, the hold threshold and the delay before the tap count
	/// resets.
	/// </summary>
	const float	TIME_TAP = 0.25f;				// 連続タップ・ホールド判定の時間(秒)
	/// <summary>
	/// Set only by OnPinch and OnRotate, and zeroed at the start of every Update.
	/// </summary>
	float	mDeltaRange = 0f;
	TOUCH_STATE	mCurState = TOUCH_STATE.IDLE;	// 現在の入力状態
	
	/// <summary>
	/// Kept in pixels, unlike the normalized deltas, because the 15-pixel drag test compares raw
	/// positions with it. It moves to the current finger position whenever a hold begins.
	/// </summary>
	Vector2		mPosTapPrev = Vector2.zero;	// 指0のタッチ開始位置(スクリーン座標)
	Vector2		mTp0Pos = Vector2.zero;		// 指0の最終位置
	Vector2		mTp0PosPrev = Vector2.zero;	// 指0の前回位置
	Vector2		mTp1PosPrev = Vector2.zero;	// 指1の前回位置
	/// <summary>
	/// Compared with this frame's upper finger to detect that the two fingers swapped height order.
	/// </summary>
	int			mTp0FingerId = 0;				// 前回の指0のfingerId
	Vector2		mDeltaMove = Vector2.zero;	// ドラック移動量
	
	float		mVelDrag = 1.0f;				// ドラック移動量の係数
	float		mVelPinch = 1.0f;				// ピンチ移動量の係数
	float		mVelRotate = 1.0f;				// 回転量の係数
	
	/// <summary>
	/// Goes up on each quick release and drops to 0 after TIME_TAP of IDLE with no touch, or on
	/// HOLD. For example, two taps under 0.25 s apart read as 2.
	/// </summary>
	int			mTapCount = 0;	// 連続TAP回数
	float		mTapDeltaTime = 0;	// 連続TAP用に取る時間
	
	// ２本指用
	DeltaSample			mDeltaSample = new DeltaSample(5);				// ピンチ、ドラッグ、ローテートの連続性を見るためのサンプリング
	/// <summary>
	/// Both finger buffers fill only during TOUCH2BEGIN, and EvalGesture averages them to pick the
	/// first two-finger gesture.
	/// </summary>
	DeltaSampleTouchInfo mDeltaSampleEval0= new DeltaSampleTouchInfo(10);	// 指0のサンプリング
	DeltaSampleTouchInfo mDeltaSampleEval1= new DeltaSampleTouchInfo(10);	// 指1のサンプリング
	/// <summary>
	/// Counts time in TOUCH2BEGIN. Once it reaches 0.04 s the gesture is judged.
	/// </summary>
	float				mTimeTouch2Eval = 0;					// タッチ開始からの経過時間
	// スワイプ用
	DeltaSample			mDeltaSampleSwipe = new DeltaSample(10);		// スワイプの連続性を見るためのサンプリング
	
	// プロパティ ----------------------------
	// 指0の位置
	public Vector2	tp0Pos {
		get {return mTp0Pos;}
	}
	
	// 指0と１の中心位置
	public Vector2	tpPosAvg {
		get {
			// One-finger frames set mTp1PosPrev to zero, so that case falls back to finger 0.
			// Otherwise the midpoint of the last two positions is returned.
			return (mTp1PosPrev != Vector2.zero) ? (mTp0PosPrev + mTp1PosPrev) * 0.5f : mTp0Pos;
		}
	}
	
	// ドラック移動量
	public Vector2	deltaMove {
		get {return mDeltaMove;}
	}
	
	// ピンチ移動量
	public float	deltaRange {
		get {return mDeltaRange;}
	}
	
	public float	velDrag {
		set { mVelDrag = value; }
	}
	
	public float	velPinch {
		set { mVelPinch = value; }
	}
	
	public float	velRotate {
		set { mVelRotate = value; }
	}
	
	// TAP回数
	public int		tapCount {
		get { return mTapCount; }
	}
	
	public TOUCH_STATE curState {
		get { return mCurState; }
	}
	
	public void Update () {
		// The outputs hold only this frame's gesture, so a caller polling between gestures reads
		// zero.
		mDeltaRange = 0.0f;
		mDeltaMove = Vector2.zero;
		// タッチ1箇所
		if( Input.touchCount == 1 ){
			mTimeTouch2Eval = 0;
			Touch1Eval();
		// タッチ2箇所
		}else if( Input.touchCount == 2 ){
			Touch2Eval();
		// タッチなし
		}else if( Input.touchCount == 0 ){
			// ローテート判定後離されたあと
			switch( mCurState ){
			case TOUCH_STATE.IDLE:											// 未クリック中
				// For example, after a tap mTapDeltaTime starts at 0 and grows here. Once it
				// reaches 0.25 s with no new touch, the count resets.
				if (mTapCount > 0) {										// 連続クリック情報更新
					if ( mTapDeltaTime >= TIME_TAP) {
						mTapCount = 0;
					} else {
						mTapDeltaTime += Time.deltaTime;
					}
				}
				break;
			// DROP, SWIPE, TAP and DRAG_BEGIN reach IDLE through the default branch on the next
			// touchless frame.
			case TOUCH_STATE.DRAG:											// ドラッグ中
				mCurState = TOUCH_STATE.DROP;	
				break;
			case TOUCH_STATE.HOLD_BEGIN:										// ホールド開始.
			case TOUCH_STATE.HOLD:
				mCurState = TOUCH_STATE.HOLD_RELEASE;		// リリース
				break;
			case TOUCH_STATE.TOUCH2BEGIN:
				// If the fingers lift before the sampling window ends, the gesture is judged from
				// the samples gathered so far. If none matches, the state goes to TOUCH2RELEASE.
				EvalGesture();
				if(mCurState == TOUCH_STATE.TOUCH2BEGIN) mCurState = TOUCH_STATE.TOUCH2RELEASE;
				break;	
			case TOUCH_STATE.TOUCH2IDLE:
			case TOUCH_STATE.PINCH:
			case TOUCH_STATE.ROTATE:
			case TOUCH_STATE.DOUBLE_DRAG:
			case TOUCH_STATE.TOUCH2SWIPE:			// スワイプ直後
				mCurState = TOUCH_STATE.TOUCH2RELEASE;
				break;
			case TOUCH_STATE.TOUCH2RELEASE:							
				mCurState = TOUCH_STATE.IDLE;
				break;
			default:
				mTimeTouch2Eval = 0;
				mCurState = TOUCH_STATE.IDLE;
				break;
			}	
		}
	}
	
	// 指で触っている場合の入力状態の遷移
	private void Touch1Eval(){
		Touch tp0 = Input.GetTouch(0);								// 指0のタッチ情報取得
		// The touch is still counted in the frame it ends, so that frame is handled here with
		// pushing false.
		bool pushing = ((tp0.phase != TouchPhase.Ended) &&			// 押している状態
		                (tp0.phase != TouchPhase.Canceled)) ? true : false;
		
		// Coming from IDLE, the previous position is set to the current one, so the first delta is
		// zero and not a jump from an old touch.
		if(mCurState == TOUCH_STATE.IDLE) mTp0PosPrev = tp0.position;
		TouchInfo info0 = new TouchInfo(ScrnPosNormalize(tp0.position),ScrnPosNormalize(mTp0PosPrev));	// 正規化座標情報

		mTp0Pos = tp0.position;
		switch (mCurState) {
		case TOUCH_STATE.IDLE:										// 未クリック中
			if(pushing){
				mPosTapPrev = tp0.position;
				mTapDeltaTime = 0;
				mCurState = TOUCH_STATE.TOUCHBEGIN;
				mDeltaSampleSwipe.Clear();								// スワイプのリミッター用
				mDeltaSampleSwipe.Add (info0.posDelta);
			}
			break;
		case TOUCH_STATE.TOUCHBEGIN:									// クリックした瞬間ステート
			mDeltaSampleSwipe.Add(info0.posDelta);
			if (pushing){												// Pushing中ならState変化
				if (mTapDeltaTime >= TIME_TAP) {						// ホールド状態判定
					// Moving the origin here makes the drag test below see no movement, so the
					// hold wins this frame.
					mPosTapPrev = tp0.position;
					mCurState = TOUCH_STATE.HOLD_BEGIN;					//  ホールド
				}
				mTapDeltaTime += Time.deltaTime;
				Vector2	deltaPos = tp0.position - mPosTapPrev;
				// Measured in raw pixels against the touch origin, independent of screen size.
				if (deltaPos.magnitude > 15) {							// 最初にドラッグ開始境界を超えればドラック
					mCurState = TOUCH_STATE.DRAG_BEGIN;
				}
			} else {												// もうタッチされていない
				// For example, a release after 0.2 s counts as a tap, but after 0.3 s it returns
				// to IDLE. In both cases EvalSwipe can override the state with SWIPE.
				if (mTapDeltaTime <= TIME_TAP) {					// TAP判定
					mTapDeltaTime = 0;
					mCurState = TOUCH_STATE.TAP;					// Pushでない時はTAP(連打)
					mTapCount++;
				} else {											// TOUCHBEGIN(まだクリックしただけ)
					mCurState = TOUCH_STATE.IDLE;
				}
				EvalSwipe(info0);
			}	
			break;
		case TOUCH_STATE.TAP:
			// TAP remains only while a finger is down again. It turns into a hold after TIME_TAP
			// and keeps sampling, so a slow drag can still end as a swipe.
			if(mTapDeltaTime >= TIME_TAP ){
				mPosTapPrev = tp0.position;
				mCurState = TOUCH_STATE.HOLD_BEGIN;
			}
			mTapDeltaTime += Time.deltaTime;
			// ドラックの際にドラックがゆっくりだった場合の対策.
			mDeltaSampleSwipe.Add(info0.posDelta);
			EvalSwipe(info0);
			break;
		case TOUCH_STATE.HOLD_BEGIN:
			if( pushing == true) {
				mCurState = TOUCH_STATE.HOLD;
			}else{
				mCurState = TOUCH_STATE.HOLD_RELEASE;
			}
			break;
		case TOUCH_STATE.HOLD:
			// A hold ends any run of taps.
			mTapCount = 0;
			if(pushing){
				Vector2 deltaPos = tp0.position - mPosTapPrev;		// ドラッグ開始境界のテスト
				if (deltaPos.magnitude > 15) {							// 最初にドラッグ開始境界を超えればドラック
					// Called before the state changes, so the frame that crosses 15 pixels already
					// reports its movement.
					OnDragMove(info0);
					mCurState = TOUCH_STATE.DRAG_BEGIN;
				}
			}else{
				mCurState = TOUCH_STATE.HOLD_RELEASE;		// リリース
			}
			break;
		case TOUCH_STATE.HOLD_RELEASE:
			if(pushing)	mCurState = TOUCH_STATE.TAP;
			else 		mCurState = TOUCH_STATE.IDLE;
			break;
		case TOUCH_STATE.DRAG_BEGIN:
			// Movement is reported every drag frame. On release, a small swipe average leaves the
			// state alone, and the touchless branch then sends DRAG_BEGIN to IDLE and DRAG to
			// DROP.
			OnDragMove(info0);
			if(pushing){
				mCurState = TOUCH_STATE.DRAG;
			}else{
				EvalSwipe(info0);
			}
			break;
		case TOUCH_STATE.DRAG:
			OnDragMove(info0);
			if(!pushing){
				EvalSwipe(info0);
			}
			break;
		case TOUCH_STATE.SWIPE:
		// These states wait for the finger to lift and report no movement meanwhile.
		case TOUCH_STATE.DROP:
			break;
		case TOUCH_STATE.TOUCH2BEGIN:
		case TOUCH_STATE.PINCH:
		case TOUCH_STATE.ROTATE:
		case TOUCH_STATE.DOUBLE_DRAG:
		case TOUCH_STATE.TOUCH2SWIPE:
			// One finger left over from a two-finger gesture does not start a drag. It can only
			// become a hold after TIME_TAP.
			mCurState = TOUCH_STATE.TOUCH2IDLE;
			break;
		case TOUCH_STATE.TOUCH2IDLE:
			if(mTapDeltaTime >= TIME_TAP ){
				mCurState = TOUCH_STATE.HOLD_BEGIN;
				mPosTapPrev = tp0.position;
			}
            mTapDeltaTime += Time.deltaTime;
			break;
		}
		mTp0PosPrev = tp0.position;
		// A zero second-finger position marks that the last frame had one finger, which tpPosAvg
		// and Touch2Eval rely on.
		mTp1PosPrev = Vector2.zero;
	}
	
	
	
	// ２箇所タッチされている場合の状態遷移
	private void Touch2Eval(){
		Touch tp0 = Input.GetTouch(0);								// タッチ0
		Touch tp1 = Input.GetTouch(1);								// タッチ1
		
		// Fingers are put in order by height every frame so that tp0 is always the upper one; if
		// they cross, the previous positions are swapped too, so each stays with its own finger.
		if(tp1.position.y > tp0.position.y ){
			Touch ztmp = tp0;
			tp0 = tp1;
			tp1 = ztmp;
		}
		// A zero previous position for finger 1 means the last frame had one finger, so there is
		// nothing to swap.
		if(tp0.fingerId != mTp0FingerId && mTp1PosPrev != Vector2.zero){
			Vector2 prevTmp = mTp0PosPrev;
			mTp0PosPrev = mTp1PosPrev;
			mTp1PosPrev = prevTmp;
		}
		TouchInfo info0 = new TouchInfo(ScrnPosNormalize(tp0.position), ScrnPosNormalize(mTp0PosPrev));	// タッチ0情報
		TouchInfo info1 = new TouchInfo(ScrnPosNormalize(tp1.position), ScrnPosNormalize(mTp1PosPrev));	// タッチ1情報
		
		// スワイプ検知の為のサンプリング
		if (tp0.phase == TouchPhase.Moved || tp0.phase == TouchPhase.Stationary) {
			mDeltaSample.Add (info0.posDelta);
		}
		
		switch (mCurState) {
		case TOUCH_STATE.TOUCH2BEGIN:										// ２本指タッチ直後
			mTapDeltaTime = 0;
			mTp0Pos = tp0.position;
			// At 60 fps the first judged frame comes after three samples, since the time is added
			// after each sample: 0, 0.017, 0.033, then 0.05.
			if (mTimeTouch2Eval >= 0.04f) {
				EvalGesture();
				mTimeTouch2Eval = 0;
			} else {
				mDeltaSampleEval0.Add (info0);
				mDeltaSampleEval1.Add (info1);
				mTimeTouch2Eval += Time.deltaTime;
			}
			break;
		case TOUCH_STATE.ROTATE:										// 回転中
			mTimeTouch2Eval = 0;
			// A lifted finger is checked first. When one has ended, the frame ends in TOUCH2SWIPE
			// or TOUCH2IDLE and no gesture output is written.
			bool evalUp = EvalRelease(tp0, tp1);
			if(!evalUp){
				// The Eval methods write their own output when they match, so the switching frame
				// still reports pinch or drag movement.
				if(EvalPinch(info0, info1)){
					mCurState = TOUCH_STATE.PINCH;
					evalUp = true;
				}else if(EvalDoubleDrag(info0, info1)){
					mCurState = TOUCH_STATE.DOUBLE_DRAG;
					evalUp = true;
				}
			}
			if(evalUp == false){
				OnRotate(info0, info1);
			}
			break;
		case TOUCH_STATE.PINCH:											// ピンチ中
			mTimeTouch2Eval = 0;
			bool evalUp2 = EvalRelease(tp0, tp1);
			if(!evalUp2){
				if(EvalDoubleDrag(info0, info1)){
					mCurState = TOUCH_STATE.DOUBLE_DRAG;
					evalUp2 = true;
				}else if(EvalRotate(info0, info1)){
					mCurState = TOUCH_STATE.ROTATE;
					evalUp2 = true;
				}
			}
			if(evalUp2 == false){
				OnPinch(info0, info1);
			}
			break;
		case TOUCH_STATE.DOUBLE_DRAG:									// ２本指ドラッグ中
			mTimeTouch2Eval = 0;
			bool evalUp3 = EvalRelease(tp0, tp1);
			if(!evalUp3){
				if(EvalPinch(info0, info1)){
					mCurState = TOUCH_STATE.PINCH;
					evalUp3 = true;
				}
			}
			if(evalUp3 == false){
				OnDoubleDrag(info0, info1);
			}
			break;
		default:														// それ以外
			mTimeTouch2Eval = 0;
			// Any other state entering two-finger mode starts sampling, and this first frame
			// writes no gesture output.
			mCurState = TOUCH_STATE.TOUCH2BEGIN;
			break;
		}
		mTp0PosPrev = tp0.position;
		mTp1PosPrev = tp1.position;
		// The finger id is stored after sorting by height, so the next frame can tell that the
		// upper finger changed.
		mTp0FingerId = tp0.fingerId;
	}
	
	// スワイプをチェック
	private void EvalSwipe(TouchInfo info){
		Vector2 swipeInfo = mDeltaSampleSwipe.Average();
		
		// The threshold is per axis in normalized units. For example, on a 1080-pixel-wide screen
		// the average must exceed about 21.6 pixels per frame horizontally.
		if (Mathf.Abs (swipeInfo.x) > 0.02f || Mathf.Abs (swipeInfo.y) > 0.02f) {
			// スワイプスクロール
			mCurState = TOUCH_STATE.SWIPE;
			if(mOnSwipe != null)	mOnSwipe.Invoke(swipeInfo * 1.1f);		// 加速度を与えるため1.1倍
		}
		
		// スワイプスクロール開始.
		mDeltaMove = swipeInfo;
		mDeltaSampleEval0.Clear ();
		mDeltaSampleSwipe.Clear ();
	}
	
	// ２本指のジェスチャーを判定する（なるべく同時に行われているように処理）
	private void EvalGesture(){
		TouchInfo info0 = mDeltaSampleEval0.Average();						// 指0のタッチ情報取得
		TouchInfo info1 = mDeltaSampleEval1.Average();						// 指1のタッチ情報取得
		
		// Average may return null when empty, so both sides must be present before the Eval
		// methods run.
		if(info0 != null && info1 != null){							// タッチ情報が取れている場合
			if(EvalRotate(info0, info1)){									// ローテート
				mCurState = TOUCH_STATE.ROTATE;
			}else if(EvalPinch(info0, info1)){								// ピンチ
				mCurState = TOUCH_STATE.PINCH;
			}else if(EvalDoubleDrag(info0, info1)){						// ダブルドラッグ
				mCurState = TOUCH_STATE.DOUBLE_DRAG;
			}
		}
		mDeltaSampleEval0.Clear();
		mDeltaSampleEval1.Clear();
	}
	
	// 指2本が一定角度で回転しているか検知(ずれてるとピンチ検知され易くなるため、優先順位を上げる) true:検知した。false:検知できない
	private bool EvalRotate(TouchInfo info0, TouchInfo info1){
		// x is the horizontal part of finger 1's direction. Rotation needs finger 0 almost still,
		// and finger 1 moving at least 0.001 within 60 degrees of horizontal.
		float x = Vector2.Dot (Vector2.right, info1.posDelta.normalized);
		if(info0.delta < 0.0005f && Mathf.Abs(x) >= 0.5f && info1.delta >= 0.001f){
			OnRotate(info0, info1);
			return true;
		}
		return false;
	}
	
	// 指２本が同一方向にドラックされているか？
	private bool EvalDoubleDrag(TouchInfo info0, TouchInfo info1){
		// A dot above 0.9 means the two directions are within about 26 degrees of each other.
		if( info0.delta >= 0.001f && info1.delta >= 0.001f){
			float dot = Vector3.Dot (info0.posDelta.normalized, info1.posDelta.normalized);		// 交差角
			if(dot > 0.9f){		// dotが1に近いと同方向、-1に近いと逆方向
				OnDoubleDrag(info0, info1);			// ダブルドラッグ
				return true;
			}
		}
		return false;
	}
	
	// 指２本が逆方向にドラックされているか？
	private bool EvalPinch(TouchInfo info0, TouchInfo info1){
		if( info0.delta >= 0.002f && info1.delta >= 0.002f){
			float dot = Vector3.Dot (info0.posDelta.normalized, info1.posDelta.normalized);		// 交差角
			// A dot below -0.2 means the directions are more than about 102 degrees apart. The
			// movement threshold here is double the one for double drag.
			if(dot < -(0.2f)){// dotが1に近いと同方向、-1に近いと逆方向
				OnPinch(info0, info1);						// ピンチ
				return true;
			}
		}
		return false;
	}
	
	// 離されたフラグをチェック
	private bool EvalRelease(Touch tp0, Touch tp1){
		// Only Ended counts as a release here.
		if( tp0.phase == TouchPhase.Ended || tp1.phase == TouchPhase.Ended ){
			Vector2	swipeInfo = mDeltaSample.Average();			// スワイプ検知の為のサンプリング(mDeltaSample)を元に「平均」を取る
			// The swipe average comes from finger 0's samples only.
			if( swipeInfo.magnitude > 0.01f ){
                if( swipeInfo.x > 0.1f){                            // X
                    swipeInfo.x = 0.1f;
                }
                if( swipeInfo.y > 0.1f) {                           // Y
                    swipeInfo.y = 0.1f;
                }
                if(mOnSwipe != null)	mOnSwipe.Invoke(swipeInfo);	// スワイプ
				mCurState = TOUCH_STATE.TOUCH2SWIPE;
			}else{
				mCurState = TOUCH_STATE.TOUCH2IDLE;
			}
			mDeltaSample.Clear();
			return true;
		}
		return false;		// Up以外
	}
	
	private void OnRotate(TouchInfo info0, TouchInfo info1){
		float x = Vector2.Dot (Vector2.right, info1.posDelta.normalized);
		// The sign follows finger 1's horizontal direction. For example, a 0.01 move to the left
		// gives -0.01 times mVelRotate.
		float v = x > 0 ? mVelRotate : -mVelRotate;
		mDeltaRange = info1.delta * v;
	}
	
	private void OnPinch(TouchInfo info0, TouchInfo info1){
		float dist1 = Vector2.Distance(info0.pos, info1.pos);		// 今回の距離
		float dist2 = Vector2.Distance(info0.posPrev, info1.posPrev);	// 前回の距離
		// For example, a distance of 0.30 now against 0.26 before gives 0.02 with mVelPinch 1.
		// Spreading the fingers is positive.
		mDeltaRange = (dist1 - dist2) * mVelPinch * 0.5f;
	}
	
	private void OnDoubleDrag(TouchInfo info0, TouchInfo info1){
		mDeltaMove = info0.posDelta + info1.posDelta;
		// The deltas of the two fingers are averaged, then scaled by mVelDrag.
		mDeltaMove *= 0.5f * mVelDrag;
	}
	
	private void OnDragMove(TouchInfo info0){
		mDeltaMove = info0.posDelta;
		mDeltaMove *= mVelDrag;
		// Drag moves also fill the swipe buffer, so releasing after a drag can turn into a swipe.
		mDeltaSampleSwipe.Add (info0.posDelta);
	}
	
	public Vector2 ScrnPosNormalize(Vector2 pos){
		float w = Screen.width;
		float h = Screen.height;
		pos.x = pos.x / w;
		pos.y = pos.y / h;
		return pos;
	}	
}
