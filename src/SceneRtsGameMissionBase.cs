/*
 * Base scene for timed missions. It drives a briefing, pre-game, game and result flow through a
 * state machine whose states each have a coroutine of the same name, and subclasses react through
 * the OnStateEnter, OnStateUpdate and OnStateExit hooks. The machine is created only after the
 * fade-in finishes and starts at the briefing. It moves on when the NPC panel is done, when
 * GameStart is called, and when the game reports success, failure or timeout. After a result,
 * closing the summary opens the quiz, and closing the quiz loads the defence setup scene. It also
 * offers helpers for camera moves, input-gated messages and timed message hiding.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
public class SceneRtsGameMissionBase : SceneRtsGameBase{
	//================================================================================
	// Public Function
	//================================================================================
	protected enum STATE{
		StateInvalid=0,
		StateBriefing,
		StatePreGame,
		StateGame,
		StateSuccess,
		StateFail,
		StateOutOfTime
	}

	/// <summary>
	/// Both read Invalid until the fade-in has finished and the state machine exists.
	/// </summary>
	protected STATE curMissionState{ get{return mState==null?STATE.StateInvalid:mState.curState;} }
	protected STATE prevMissionState{ get{return mState==null?STATE.StateInvalid:mState.prevState;} }

	//================================================================================
	// Defs
	//================================================================================
	[SerializeField]	protected WndGameSummaryMission mWndSummary;
	[SerializeField]	protected RtsHudMissionBase mHud;
	[SerializeField] protected LblMsg mLblMsg;
	[SerializeField] protected PanelNpcMsg mNpcMsg;
	[SerializeField] protected WndQuizMcq mWndQuiz;

	//================================================================================
	// protected/private memvars
	//================================================================================
	private RtsGameMissionBase mGameBase;
	private StateMachine<STATE> mState;
	private Coroutine mRoutineMsgHide;

	//================================================================================
	// MonoBehaviour
	//================================================================================
	// Use this for initialization
	protected override void OnAwake () {
		//NOTE: this order is important
		mGameBase = mGameAbstract as RtsGameMissionBase;
		// mGameBase must be cast before anything else because the following hooks use it. The
		// game's end report, the end button, the timer display and both windows are all linked
		// before any state runs.
		mGameBase.mOnGameEnd+=OnGameEndEval;
		mHud.btnEnd.OnClick+=SceneGameEnd;
		mGameBase.timer.mOnUpdateFormatted+=mHud.LblTimeSet;
		mWndSummary.ForceBuild();
		mWndSummary.mOnBtnClicked+=OnBtnSummaryClick;
		mWndSummary.mOnWndClosed+=OnWndSummaryClosed;
		mWndQuiz.ForceBuild();
		mWndQuiz.mOnWndClosed+=SceneGameEnd;
	}
	protected override void OnStart () {
		SceneMgr sceneMgr = SceneMgr.Instance;
		sceneMgr.overlayColor=Color.white;
		sceneMgr.TransitionIn(SceneMgr.TRANSITION.FADE);
		// The state machine is created in this handler, so nothing mission-related runs during the
		// fade.
		sceneMgr.mOnTransitionInDoneEvent+=OnSceneTransInDone;
	}
	private void OnSceneTransInDone(){
		// Unsubscribes first so that a later transition cannot recreate and restart the machine.
		SceneMgr.Instance.mOnTransitionInDoneEvent-=OnSceneTransInDone;
		mState=new StateMachine<STATE>(this, STATE.StateInvalid);
		mState.Start(STATE.StateBriefing); //game machine start at briefing stage only once
	}
	protected override void OnDisableExt(){

	}
	protected override void OnInputProcessGame(InputContext<RTSInputContext> input) {
	}
	protected override void OnInputProcessUI(InputContext<RTSInputContext> input) {
	}
	protected override void OnUpdate () {
	}

	//================================================================================
	// State Machine Functions
	//================================================================================
	private IEnumerator StateBriefing(){
		// Hides the end button and timer and stops game input while the NPC instructions play.
		// Each content advance forwards its index to OnInstructionNxt.
		mHud.btnEnd.gameObject.SetActive(false);
		mHud.LblTimeShow(false);
		mNpcMsg.gameObject.SetActive(true);
		bool instructionDone = false;
		System.Action OnPanelNpcDone = ()=>{instructionDone=true;};
		System.Action<int> OnPanelNpcNxt = (int idx)=>OnInstructionNxt(idx);
		mNpcMsg.OnPanelDone+=OnPanelNpcDone;
		mNpcMsg.OnContentNxt+=OnPanelNpcNxt;
		mPumpInputToGame=false;
		OnStateEnter (mState.curState);
		// Polls once per frame until the panel reports done.
		while(!instructionDone){
			yield return new WaitForEndOfFrame();
		}
		mPumpInputToGame=true;
		mNpcMsg.OnPanelDone-=OnPanelNpcDone;
		mNpcMsg.OnContentNxt-=OnPanelNpcNxt;
		// GameStart is hooked to the game only after the briefing, so a game start reported
		// earlier cannot skip the instructions.
		mGameBase.mOnGameStart+=GameStart;
		mState.nextState = STATE.StatePreGame;
		OnStateExit (mState.curState);
	}
	private IEnumerator StatePreGame(){
		mHud.btnEnd.gameObject.SetActive(true);
		mHud.LblTimeShow(false);
		OnStateEnter (mState.curState);
		// Loops while the machine keeps this state. SceneRtsGameSpotTheDiff and
		// SceneRtsGameSpotTheEnemy call GameStart from their enter hook, so for them this passes
		// straight to StateGame.
		while (mState.isUpdating) {
			OnStateUpdate (mState.curState);
			yield return new WaitForEndOfFrame ();
		}
		OnStateExit (mState.curState);
	}

	private IEnumerator StateGame(){
		mLblMsg.Hide();
		mHud.LblTimeShow(true);

		// Arms the timer with the subclass duration: 300 s by default, 240 for spot-the-difference
		// and 60 for spot-the-enemy.
		mGameBase.timer.TimerSet(GameDurationGet());

		OnStateEnter (mState.curState);
		while(mState.isUpdating){	
			OnStateUpdate (mState.curState);
			yield return new WaitForEndOfFrame();
		}
		OnStateExit (mState.curState);
	}

	/// <summary>
	/// The result states only run the hooks. The scene is left through the summary and quiz
	/// windows, not by these loops.
	/// </summary>
	private IEnumerator StateSuccess(){
		OnStateEnter (mState.curState);
		while(mState.isUpdating){	
			OnStateUpdate (mState.curState);
			yield return new WaitForEndOfFrame();
		}
		OnStateExit (mState.curState);
	}
	private IEnumerator StateFail(){
		OnStateEnter (mState.curState);
		while(mState.isUpdating){	
			OnStateUpdate (mState.curState);
			yield return new WaitForEndOfFrame();
		}
		OnStateExit (mState.curState);
	}
	private IEnumerator StateOutOfTime(){
		OnStateEnter (mState.curState);
		while(mState.isUpdating){	
			OnStateUpdate (mState.curState);
			yield return new WaitForEndOfFrame();
		}
		OnStateExit (mState.curState);
	}
	protected virtual void OnStateEnter(STATE curState){}
	protected virtual void OnStateUpdate(STATE curState){}
	protected virtual void OnStateExit(STATE curState){}
		
	protected virtual IEnumerator OnStateBriefing(){

		yield return new WaitForEndOfFrame();
	}
	protected virtual int GameDurationGet(){
		return 300;
	}
	protected virtual void OnInstructionNxt(int instructionidx){}
	public void GameStart(){
		mState.nextState = STATE.StateGame;
	}
	/// <summary>
	/// Maps the game's end report to a result state. Any other value leaves the current state
	/// unchanged.
	/// </summary>
	private void OnGameEndEval(RtsGameMissionBase.GAME_END gameEndState){
		switch(gameEndState){
		case RtsGameMissionBase.GAME_END.SUCCESS:
			mState.nextState=STATE.StateSuccess;
			break;
		case RtsGameMissionBase.GAME_END.FAIL:
			mState.nextState=STATE.StateFail;
			break;
		case RtsGameMissionBase.GAME_END.OUT_OF_TIME:
			mState.nextState=STATE.StateOutOfTime;
			break;
		}
	}
	/// <summary>
	/// Both return buttons close the summary, which opens the quiz through OnWndSummaryClosed. Try
	/// again only starts a fade-out.
	/// </summary>
	private void OnBtnSummaryClick(WndGameSummaryMission.BTN btnId){
		SceneMgr sceneMgr = SceneMgr.Instance;
		sceneMgr.overlayColor=Color.white;
		switch(btnId){
		case WndGameSummaryMission.BTN.RETURN:
		case WndGameSummaryMission.BTN.RETURN2:
			mWndSummary.WndClose();
			break;
		case WndGameSummaryMission.BTN.TRY_AGAIN:
			sceneMgr.TransitionOut(SceneMgr.TRANSITION.FADE);
			break;
		}
	
	}
	private void OnWndSummaryClosed(){
		mWndQuiz.WndOpen();
	}

	//================================================================================
	// Functional
	//================================================================================
	protected IEnumerator WaitForCameraMove(Vector3 pos, float targetZoom, float duration, float upOffset){
		// Raises the target along the camera's up axis by upOffset before looking at it.
		Vector3 offset = mGameBase.contextCam.camTransform.up*upOffset;
		pos+=offset;
		float elapsedTime = 0;
		mGameBase.contextCam.LookAtLerp(pos, duration);
		// A targetZoom of -1 keeps the current zoom.
		if (targetZoom!=-1) {
			mGameBase.contextCam.ZoomTarget (mGameBase.contextCam.zoomCur, targetZoom, duration, null);
		}
		// Waits roughly duration seconds by summing smoothed frame times so the lerp can finish.
		// For example, a duration of 2 at about 60 fps takes around 120 frames.
		while(elapsedTime<duration){
			elapsedTime+=Time.smoothDeltaTime;
			yield return new WaitForEndOfFrame();
		}
	}
	protected IEnumerator WaitForMsg(string msg){
		// Skips one frame, then shows the message with the continue hint appended.
		yield return new WaitForEndOfFrame();
		MsgSet(msg+StringDefs.StrGet(STR_DEF.MSG_CONTINUE));
		// Game input stays blocked until the input context returns to SELECT.
		while(mInputContext.curContext!=RTSInputContext.SELECT){
			mPumpInputToGame=false;
			yield return new WaitForEndOfFrame();
		}
		mPumpInputToGame=true;
	}
	protected void MsgSet(string msg, float hideTime){
		MsgSet (msg);
		MsgHide (hideTime);
	}
	protected void MsgSet(string msg, Color col){
		// Null or empty text leaves the current label content unchanged.
		if(string.IsNullOrEmpty(msg)) {return;}
		mLblMsg.ContentSet(msg, col, .3f);
	}
	protected void MsgSet(string msg) {
		if(string.IsNullOrEmpty(msg)) {return;}
		mLblMsg.ContentSet(msg, .3f);
	}
	protected void MsgShow() {
		mLblMsg.Show(.3f);
	}
	protected void MsgHide() {
		mLblMsg.Hide();
	}
	protected void MsgHide(float time) {
		// Cancels any pending hide so only the latest delay applies. For example, MsgSet(a,3)
		// followed by MsgSet(b,3) one second later hides the label at four seconds, not three.
		if (mRoutineMsgHide!=null) {StopCoroutine(mRoutineMsgHide);}
		mRoutineMsgHide = StartCoroutine (MsgHideAfterTime (time));
	}
	private IEnumerator MsgHideAfterTime(float time){
		yield return new WaitForSeconds (time);
		mLblMsg.Hide();
	}
	protected virtual void SceneGameEnd(){
		SceneMgr sceneMgr = SceneMgr.Instance;
		sceneMgr.overlayColor=Color.white;
		// Also reached from the HUD end button and from closing the quiz.
		sceneMgr.SetNextScene("SceneRTSGameDefenceSetup", SceneMgr.TRANSITION.FADE);
	}
}
