/*
 * Spot-the-enemy mission scene. It relays the game's dispatch, slot and score events to floating
 * labels and messages on its HUD. It turns the game's scanning on in pre-game and off when a
 * result is shown. A round lasts 60 seconds and rewards 50 VP per point of score.
 */
using UnityEngine;
public class SceneRtsGameSpotTheEnemy : SceneRtsGameMissionBase{
	//================================================================================
	//memvars
	//================================================================================
	private RtsGameSpotTheEnemy mGame;
	private RtsHudSpotTheEnemy mHudMission;
	//================================================================================
	// MonoBehaviour Functions
	//================================================================================
	protected override void OnAwake () {
		base.OnAwake ();
		mGame = mGameAbstract as RtsGameSpotTheEnemy;
		mHudMission = mHud as RtsHudSpotTheEnemy;
	}
	protected override void OnStart () {
		base.OnStart ();
		// Game events are hooked in Start, after the base scene has begun its fade-in.
		mGame.OnTargetDispatched += OnTargetDispatched;
		mGame.OnTargetDispatchedFriend += OnTargetDispatchedFriend;
		mGame.OnSlotUnAvailable += OnSlotUnAvailable;
		mGame.mOnScoreUpdate+=OnScoreUpdate;
	}

	//================================================================================
	// Overrides
	//================================================================================
	protected override int GameDurationGet(){
		return 60;
	}

	//================================================================================
	// Event Listeners
	//================================================================================
	private void OnScoreUpdate(int curScore){
		mHudMission.LblScoreSet(curScore);
	}
	private void OnTargetDispatched(ITargetDispatchable target){
		// Each message hides itself after three seconds through the base timed hide.
		MsgSet("Threat eliminated!", 3);
		ScoreLblSet (RtsGameSpotTheEnemy.SCORE_ENEMY, target.position);
	}
	private void OnTargetDispatchedFriend(ITargetDispatchable target){
		MsgSet("Target is our ally!", 3);
		ScoreLblSet (RtsGameSpotTheEnemy.SCORE_PENALTY_FRIEND, target.position);
	}
	private void ScoreLblSet(int score, Vector3 pos){
		// Positive scores get a plus sign and green, while zero or negative scores get red. For
		// example, 10 shows +10pt and -5 shows -5pt.
		mHudMission.LblFloatingShow (
			score>0?string.Format("+{0}pt", score):string.Format("{0}pt", score),
			pos,
			score>0?Color.green:Color.red);
	}
	private void OnSlotUnAvailable(){
		MsgSet("No units ready.\nPlease standby.", 3);
	}
	//================================================================================
	// Overrides
	//================================================================================
	protected override void OnStateEnter(STATE curState){
		print("STATE ENTER:"+curState);
		int rewardVP=0;
		string summaryStr;
		GlobalDataGame gdg = GlobalDataGame.Instance;
		switch(curState){
		case STATE.StatePreGame:
			// GameStart moves on at once, so the pre-game state passes straight to StateGame with
			// scanning already on.
			GameStart ();
			mGame.scanning=true;
			break;
		case STATE.StateSuccess:
			// Scanning is stopped before the summary shows in both result states.
			mGame.scanning=false;
			rewardVP = VpRewardGet();
			summaryStr = string.Format("You have successfully eliminated {0} targets.", mGame.score);
			mWndSummary.ModeSuccessInit(summaryStr, rewardVP, "Time's Up");
			mWndSummary.WndOpen();
			gdg.MyVptUpdate (rewardVP);
			break;
		case STATE.StateFail:
			mGame.scanning=false;
			mWndSummary.ModeFailInit("You failed to eliminate any target.");
			mWndSummary.WndOpen();
			break;
		}
		

	}
	protected override void OnStateExit(STATE curState){
		switch(curState){
		case STATE.StateBriefing:
			break;
		}
	}

	private int VpRewardGet(){
		// Score times 50, so a score of 4 gives 200 VP.
		return mGame.score*50;
	}
}
