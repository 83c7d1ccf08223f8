/*
 * Spot-the-difference mission scene. It forwards the game's item and hit events to its HUD, and
 * the HUD's next button cycles to the next item. On success it builds a summary of defects found
 * and credits the game's VP total. A round lasts 240 seconds, and play starts as soon as the
 * pre-game state is entered.
 */
using UnityEngine;
using Vectrosity;


public class SceneRtsGameSpotTheDiff : SceneRtsGameMissionBase{
	//================================================================================
	// Defs
	//================================================================================
	[SerializeField] private Camera mCamMain;
	[SerializeField] private Camera mCamMainR;

	//================================================================================
	//memvars
	//================================================================================
	private RtsHudSpotTheDiff mHudDiff;
	private RtsGameSpotTheDiff mGame;

	//================================================================================
	// MonoBehaviour Functions
	//================================================================================
	protected override void OnAwake () {
		base.OnAwake ();
		mGame = (RtsGameSpotTheDiff)mGameAbstract;
		// Both direct casts throw if the game or HUD are not the spot-the-difference types.
		mHudDiff = (RtsHudSpotTheDiff)mHud;
		mGame.OnItmFound += OnItmFound;
		mGame.OnItmNxt += OnItmNxt;
		mHudDiff.OnBtnNxt += OnBtnNxt;
		mHudDiff.btnNxtShow = false;
	}

	private void OnItmNxt(string itmName, string lblFound){
		mHudDiff.LblItmNameSet (itmName);
		mHudDiff.LblFoundSet (lblFound);
		// The next button shows only while more than one item remains, so it is hidden once
		// itmRemaining reaches 1.
		mHudDiff.btnNxtShow = mGame.itmRemaining>1;
	}
	private void OnItmFound(ItmDiff.STATUS status, int scoreAdd, Vector2 scrnPos, string lblFound){
		// The score label refreshes on every result, misses included.
		mHudDiff.LblScoreSet (mGame.score);
		switch (status) {
		case ItmDiff.STATUS.FOUNDED:
			mHudDiff.LblFloatingShow ("Found", scrnPos, new Color (1f, .9f, 0f));
			break;
		case ItmDiff.STATUS.HIT:
			// Only a hit shows the points gained and updates the found label.
			mHudDiff.LblFloatingShow (string.Format ("+{0}pts", scoreAdd), scrnPos, Color.green);
			mHudDiff.LblFoundSet(lblFound);
			break;
		case ItmDiff.STATUS.INVALID:
			mHudDiff.LblFloatingShow ("Miss", scrnPos, Color.red);
			break;
		case ItmDiff.STATUS.ALL_FOUND:
			break;
		}
	}

	//================================================================================
	// Overrides
	//================================================================================
	protected override void OnStateEnter (STATE curState) {
		GlobalDataGame gdg = GlobalDataGame.Instance;
		int rewardVP=0;
		switch(curState){
		case STATE.StatePreGame:
			GameStart ();
			break;
		case STATE.StateGame:
			mHudDiff.btnNxtShow = true;
			mGame.ItmNxt();
			break;
		case STATE.StateBriefing:
			break;
		case STATE.StateSuccess:
			rewardVP = VpRewardGet ();
			string summaryStrSuccess;
			// More than one found item gives a sentence with the count, otherwise the singular
			// sentence is used.
			if(mGame.itmFound>1){
				summaryStrSuccess = string.Format("You have identified {0} defects.", mGame.itmFound);
			}else{
				summaryStrSuccess = "You have identified only one defect.";
			}
			// The text cites VP_BONUS when all items were found, but the VP credited is whatever
			// VPpTotalGet returns.
			if(mGame.allItmFound){
				summaryStrSuccess+=string.Format("\nYou received additional {0} VP for finding all the defects.", RtsGameSpotTheDiff.VP_BONUS);
			}
			mWndSummary.ModeSuccessInit (summaryStrSuccess, rewardVP, "Time's Up");
			mWndSummary.WndOpen ();
			// Credits the player's VP as the summary opens, before any button is pressed.
			gdg.MyVptUpdate (rewardVP);
			break;
		case STATE.StateFail:
			mWndSummary.ModeFailInit ("You failed to find any defects.");
			mWndSummary.WndOpen ();
			break;
		}
	}

	protected override int GameDurationGet(){
		return 240;
	}
	private int VpRewardGet(){
		return mGame.VPpTotalGet();
	}
	private void OnBtnNxt(){
		mGame.ItmNxt();
	}
}
