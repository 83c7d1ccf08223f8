/*
 * Connects an armament-loading game to its HUD so that each jet is armed in a loop.
 * HudDropSlotSetup shows the drop slots and the loadout name, and the Done button evaluates the
 * loadout and reveals the Next button. Next hides the message and calls JetNext, whose
 * OnJetNextDone event runs HudDropSlotSetup again. Game events label the drop slots as items land,
 * and HUD events delete slots in the game. Mission state entries begin the game in pre-game, show
 * the message in game, and open a summary window at success or failure.
 */
using UnityEngine;

public class SceneRtsGameArmament : SceneRtsGameMissionBase
{
	RtsGameArmament mGame;

	RtsHudArmament	mHudArm;

	//----------------------------------------------
    protected override void OnAwake()
    {
        base.OnAwake();

		// mGameAbstract must be an RtsGameArmament: with `as`, any other type gives null, and the
		// subscriptions below then throw.
		mGame = mGameAbstract as RtsGameArmament;
		mGame.OnItmDropped	+= OnItmDropped;
		mGame.OnJetNextDone	+= HudDropSlotSetup;
		mGame.OnGameBegin	+= OnGameBegin;

		mHudArm = mHud as RtsHudArmament;
		// Slots stay hidden until HudDropSlotSetup first runs from OnGameBegin.
		mHudArm.dropSlotShow = false;
		mHudArm.OnBtnDone	+= OnBtnDone;
		mHudArm.OnBtnNxt	+= OnBtnNxt;
		mHudArm.OnDropSlotDelete += OnDropSlotDel;

		MsgHide();
    }
	//--------------
	//----------------------------------------------
	void OnDropSlotDel(int slot)
	{
		mGame.DropSlotRemove(slot);
	}

	//----------------------------------------------
	void OnItmDropped(DropItmArmament drop, ARMAMENT type)
	{
		// The game maps the dropped item to its slot index, so the HUD labels that same slot with
		// the armament type.
		mHudArm.DropSlotLblSet(mGame.DropSlotIdxGet(drop), type);
	}
	//--------------
	//----------------------------------------------
	protected override int GameDurationGet()
	{
		return	240;	
	}
	//----------------------------------------------
    protected override void OnStateEnter(SceneRtsGameMissionBase.STATE curState)
    {
		GlobalDataGame	gData = GlobalDataGame.Instance;
		int	rewardPoint = 0;
		switch(curState)
		{
		case	SceneRtsGameMissionBase.STATE.StateBriefing:
			break;

		case	SceneRtsGameMissionBase.STATE.StatePreGame:
			mGame.GameBegin();	
			break;

		case	SceneRtsGameMissionBase.STATE.StateGame:
			MsgShow();
			break;

		case	SceneRtsGameMissionBase.STATE.StateSuccess:
			OnGameEnd();
			rewardPoint = VpRewardGet();

			int jetArmedCnt = mGame.correctCount;
			// With 1 jet this reads "1 F-15"; with 3 it reads "3 F-15s".
			string successMsg = string.Format("You have successfully armed {0} F-15{1}."
											  , jetArmedCnt, jetArmedCnt > 1 ? "s" : string.Empty);
			mWndSummary.ModeSuccessInit(successMsg, rewardPoint, "Time's Up");
			mWndSummary.WndOpen();
			// Only the success path adds points; the fail path opens its window without calling
			// MyVptUpdate.
			gData.MyVptUpdate(rewardPoint);
			break;

		case	SceneRtsGameMissionBase.STATE.StateFail:
			OnGameEnd();
			mWndSummary.ModeFailInit("You failed to arm any F-15s.");
			mWndSummary.WndOpen();
			break;
		}
    }
	//----------------------------------------------
    protected override void OnStateUpdate(SceneRtsGameMissionBase.STATE curState)
    {
		switch(curState)
		{
		case	SceneRtsGameMissionBase.STATE.StateBriefing:
			break;
		}
    }
	//----------------------------------------------
    protected override void OnStateExit(SceneRtsGameMissionBase.STATE curState)
    {
		switch(curState)
		{
		case	SceneRtsGameMissionBase.STATE.StateBriefing:

		break;
		}
    }
	//----------------------------------------------
	void OnGameBegin()
	{
		// Each drag item gets a HUD label placed at its current world position.
		foreach(DragItmArmament	itm in mGame.dragItms)
		{
			mHudArm.DragItmLblSet(itm.type, itm.transformRef.position);
		}

		GameStart();

		// Sets up the slots for the first jet; later jets are set up through OnJetNextDone.
		HudDropSlotSetup();
	}
	//--------------
	//----------------------------------------------
	void OnGameEnd()
	{
		// Hides the slots and the Next button so no further loadout input is possible once the
		// game has ended.
		mHudArm.dropSlotShow = false;
		mHudArm.btnNxtShow = false;
		MsgHide();
	}
	//----------------------------------------------
	void HudDropSlotSetup()
	{
		mHudArm.dropSlotShow = true;
		mHudArm.DropSlotDraw(mGame.dropItmsCur);
		// Slots are drawn for the current jet's drop items first, then reset.
		mHudArm.DropSlotReset();

		MsgSet(mGame.loadOutCurName, new Color(1f, .94f, .15f));
	}
	//---------------------------------------------
	void OnBtnDone()
	{
		bool loadOutCorr = mGame.ArmamentEval();

		MsgSet(
				loadOutCorr == true ? "LoadOut Correct!" : "LoadOut Wrong!"
				, loadOutCorr == true ? Color.green : Color.red);

		// Hiding the slots after evaluation stops edits to an already judged loadout until Next is
		// pressed.
		mHudArm.dropSlotShow = false;
		mHudArm.btnNxtShow = true;

		mHudArm.LblScoreSet(mGame.correctCount);
	}

	//---------------------------------------------
	void OnBtnNxt()
	{
		MsgHide();

		mHudArm.btnNxtShow = false;
		mGame.JetNext();
	}

	//---------------------------------------------
	int VpRewardGet()
	{
		// 100 points per correct loadout, for example 3 correct gives 300.
		return	mGame.correctCount * 100;
	}	
}
