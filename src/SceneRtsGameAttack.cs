/*
 * Runs one attack battle. The scene loads the player's deploy order and the opponent's defence
 * into RtsGameAttack. A STATE machine then moves from a pre-game countdown, through a timed
 * battle, to one of the end states. Game events drive those transitions and add bonus victory
 * points to mBonusVp, and HUD buttons can end the battle early. A single TimerCountdown is ticked
 * from OnUpdate; each timed state re-arms it and hooks its own handler, which picks the next state
 * at zero. Victory and defeat fill and open the summary window, and closing it leads to the quiz
 * after a victory and then back to defence setup.
 */
using UnityEngine;
using System.Collections;

public class SceneRtsGameAttack : SceneRtsGameBase
{
	/// <summary>
	/// Each value has a coroutine of the same name below; the state machine is built with this
	/// object and starts in StatePreGame.
	/// </summary>
	enum STATE
	{
		StatePreGame = 0,
		StateGame,
		StateVictory,
		StateDefeat,
		StateRetreat,
		StateOutOfTime
	}

	[SerializeField] private RtsHudAttack mHud = null;
	[SerializeField] private WndGameEndSummary mWndSummary = null;
	[SerializeField] private WndQuizMcq mWndQuiz = null;
	[SerializeField] private PoolLblFloating mLblFloatPooler = null;

	private RtsGameAttack mGame;
	private StateMachine<STATE> mState;
	/// <summary>
	/// Bonus victory points earned from destroyed defender units and structures; passed to the
	/// victory reward evaluation and shown as the summary bonus.
	/// </summary>
	private int mBonusVp;

	/// <summary>
	/// Shared by StatePreGame and StateGame, so each of them re-arms it with its own length and
	/// handler when it starts.
	/// </summary>
	private TimerCountdown mTimer = new TimerCountdown();

	override protected void OnAwake()
	{
		mGame = mGameAbstract as RtsGameAttack;
		mGame.mOnUnitDeployed += OnUnitDeployed;
		mGame.mOnUnitDestroyedAny += OnUnitDestroyedAny;
		mGame.mOnUnitDestroyedDef += OnUnitDestroyedDef;
		mGame.mOnStructureDestroyedDef += OnStructureDestroyedDef;


		mWndSummary.ForceBuild();
		// Closing the summary goes through OnWndSummaryClosed, while closing the quiz window
		// always leaves the scene via SceneGameEnd.
		mWndSummary.mOnWndClosed += OnWndSummaryClosed;

		mWndQuiz.ForceBuild();
		mWndQuiz.mOnWndClosed += SceneGameEnd;

		mState = new StateMachine<STATE>(this, STATE.StatePreGame);
		mState.Start(STATE.StatePreGame);
	}

	override protected void OnStart()
	{
		CfgMgrFacade cfgFacade = CfgMgrFacade.Instance;
		UNITS[] deployOrder = cfgFacade.myCfgGame.cfgDeployInfoAtk.deployTypes;
		PlayerGameCfg oppGameCfg = cfgFacade.oppCfgGame;
		// The deploy order comes from the player's own config, while layouts, upgrades and deploy
		// info come from the opponent's config; the same deployOrder array seeds the HUD slot
		// panel, so a slot index means the same entry in both.
		mGame.Setup(deployOrder, oppGameCfg.cfgJsonDefenseLayout, oppGameCfg.cfgJsonDecoLayout, oppGameCfg.cfgUpgradeProgress, oppGameCfg.cfgDeployInfoAtk, oppGameCfg.cfgDeployInfoDef, oppGameCfg.cfgDeployInfoDeco);

		mHud.PanelUnitInit(deployOrder);
		mHud.OnBtnDeployDestroyed += OnUnitSlotDestroyed;
		mHud.OnBtnEnd += OnBtnGameEnd;

		GlobalDataGame globalData = GlobalDataGame.Instance;
		PlayerInfo mineInfo = globalData.playerInfoMine;
		PlayerInfo oppInfo = globalData.playerInfoOpponentCur.info;
		mHud.PlayerInfoInit(mineInfo.name,mineInfo.level,mineInfo.rep,oppInfo.name,oppInfo.level,oppInfo.rep);

		PlayerGameInfo playerInfoMine = globalData.playerGameInfoMine;
		int availVictPts;
		int availReps;
		int availExp;
		// Available rewards are worked out before the battle from both players' info and shown on
		// the HUD; StateGame hides them once fighting starts.
		Rewards.AtkEvalReward(playerInfoMine, globalData.playerInfoOpponentCur, out availReps, out availVictPts, out availExp);
		mHud.hudReward.RewardSet(availReps, availVictPts, availExp);

		SceneMgr.Instance.overlayColor = Color.white;
		SceneMgr.Instance.TransitionIn(SceneMgr.TRANSITION.FADE);

		mGame.gameCam.IntroZoomOut(new Vector3(0,1f,864),1f);
	}


	override protected void OnDisableExt()
	{
	}

	override protected void OnUpdate()
	{
		mTimer.Update();
	}

	override protected void OnInputProcessGame(InputContext<RTSInputContext> input)
	{
		switch(mInputContext.curContext)
		{
			case RTSInputContext.IDLE:
			break;

			case RTSInputContext.DRAG_BEGIN:
			break;

			case RTSInputContext.SELECT:
				// A slot of -1 means no deploy slot is selected; it is still written to the game,
				// and the player gets a red prompt to pick another slot.
				int selectedSlot = mHud.selectedDeploySlotCur;
				mGame.curSelectedSlotIdx = selectedSlot;
				if(selectedSlot == -1) Notifier.Instance.Show(StringDefs.StrGet(STR_DEF.MSG_SELECT_OTHER_SLOT),Color.red);
			break;

			case RTSInputContext.DROP:
			break;
		}
	}

	override protected void OnInputProcessUI(InputContext<RTSInputContext> input)
	{
	}
		
#region GAME_STATES
	private IEnumerator StatePreGame()
	{
		// Pre-game countdown from 10; OnCountdownGamePre switches to StateGame at zero, unless a
		// deployment switches it earlier.
		mTimer.TimerSet(10);
		mTimer.mOnUpdate += OnCountdownGamePre;
		mTimer.mOnUpdate += mHud.CountdownTimeSet;
		mTimer.mOnUpdateFormatted += mHud.LblTimeSet;
		mHud.LblSet(RtsHudAttack.LBL.TIME_HEADING,"Battle starts in");
		mHud.LblSet(RtsHudAttack.LBL.END_GAME,"End Battle");
		mHud.countdownShow = true;

		while(mState.isUpdating) yield return new WaitForEndOfFrame();

			// Only the pre-game handlers are removed; LblTimeSet stays on mOnUpdateFormatted, so
			// the same label goes on showing StateGame's countdown.
			mTimer.mOnUpdate -= OnCountdownGamePre;
			mTimer.mOnUpdate -= mHud.CountdownTimeSet;
			mHud.countdownShow = false;
	}

	private IEnumerator StateGame()
	{
		// Entering the battle resets the network shield, then re-arms the timer at 180 with
		// OnCountdownGame deciding the result at zero.
		NetworkMgr.Instance.ShieldReset();
		mTimer.TimerSet(180);
		mTimer.mOnUpdate += OnCountdownGame;
		mHud.LblSet(RtsHudAttack.LBL.TIME_HEADING,"Battle ends in");
		mHud.LblSet(RtsHudAttack.LBL.END_GAME,"Retreat");
		mHud.rewardShow = false;

		while(mState.isUpdating) yield return new WaitForEndOfFrame();

		mTimer.mOnUpdate -= OnCountdownGame;
	}

	private IEnumerator StateVictory()
	{
		// Shooters stop, and after half a second rewards are evaluated from the deployed and
		// casualty unit types plus mBonusVp.
		mGame.ShooterAllEnabled(false);
		yield return new WaitForSeconds(0.5f);

		RtsGameAtkPostGameEval postGameEval = new RtsGameAtkPostGameEval(mGame.unitTypeDeployed, mGame.unitTypeCasualty);
		int rewardRep;
		int rewardVp;
		int rewardXp;
		postGameEval.RewardEvalVictory(out rewardRep, out rewardVp, out rewardXp, mBonusVp);
		mWndSummary.RewardsSet(WndGameEndSummary.MODE.REWARD,rewardRep,rewardVp,rewardXp);
		mWndSummary.RewardsBonusSet(0,mBonusVp);
		mWndSummary.UnitCasualtySet(mGame.unitTypeCasualty);
		mWndSummary.WndOpen();

		while(mState.isUpdating) yield return new WaitForEndOfFrame();
	}

	private IEnumerator StateDefeat()
	{
		yield return new WaitForSeconds(0.5f);
		DefeatedStateEval();

		while(mState.isUpdating) yield return new WaitForEndOfFrame();
	}

	private IEnumerator StateRetreat()
	{
		mGame.ShooterAllEnabled(false);
		DefeatedStateEval();
		// The title is set after DefeatedStateEval has opened the window, so a retreat differs
		// from a defeat on screen only by this title.
		mWndSummary.title = "RETREAT!";

		while(mState.isUpdating) yield return new WaitForEndOfFrame();
	}

	/// <summary>
	/// Time running out without a victory opens no summary window; this state only stops the
	/// shooters and waits.
	/// </summary>
	private IEnumerator StateOutOfTime()
	{
		mGame.ShooterAllEnabled(false);
		while(mState.isUpdating) yield return new WaitForEndOfFrame();
	}

#endregion

	private void OnCountdownGamePre(int curTime)
	{
		// Uses <= 0 rather than == 0, so a tick that skips past zero still triggers the switch.
		if(curTime <= 0) mState.nextState = STATE.StateGame;
	}

	private void OnCountdownGame(int curTime)
	{
		if(curTime <= 0)
		{
			// At time-out the game's isVictory flag decides: true goes to StateVictory, false to
			// StateOutOfTime.
			if(mGame.isVictory) mState.nextState = STATE.StateVictory;
			else mState.nextState = STATE.StateOutOfTime;
		}
	}


	private void DefeatedStateEval()
	{
		// Shared by StateDefeat and StateRetreat. Loss values pass through Mathf.Abs, so a rep
		// result of -12 reaches the window as 12 under MODE.LOSS, with no bonus.
		RtsGameAtkPostGameEval postGameEval = new RtsGameAtkPostGameEval(mGame.unitTypeDeployed, mGame.unitTypeCasualty);
		int rewardRep;
		int rewardVp;
		int rewardXp;
		postGameEval.RewardEvalDefeat(out rewardRep, out rewardVp, out rewardXp);

		mWndSummary.UnitCasualtySet(mGame.unitTypeCasualty);
		mWndSummary.RewardsSet(WndGameEndSummary.MODE.LOSS,Mathf.Abs(rewardRep),Mathf.Abs(rewardVp),Mathf.Abs(rewardXp));
		mWndSummary.RewardsBonusSet(0,0);
		mWndSummary.WndOpen();
	}

	private void OnUnitDeployed(int slotIdx)
	{
		mHud.PanelUnitDeployed(slotIdx);
		BtnHudDeploy slotBtn = mHud.PanelUnitSlotGet(slotIdx);

		// The slot's HUD button subscribes to that unit's hp and destroyed events, so its bar and
		// destroyed look follow the unit.
		mGame.UnitEventSubHpUpd(slotIdx, slotBtn.BarHpUpdate);
		mGame.UnitEventSubDestroyed(slotIdx, slotBtn.BtnStateSetDestroyed);

		// Deploying during the pre-game countdown starts the battle at once instead of waiting for
		// zero.
		if(mState.curState == STATE.StatePreGame) mState.nextState = STATE.StateGame;
	}

	private void OnUnitDestroyedAny()
	{
		print("\nATK REMAIN:" + mGame.atkUnitRemaining);
		print("DEF REMAIN:" + mGame.defUnitRemaining);
		print("DAMAGE %:" + mGame.damagePercentage);
		// damagePercentage is a fraction; e.g. 0.456 becomes 45.6 and the int cast truncates it to
		// 45.
		mHud.LblDamageSet((int)(mGame.damagePercentage*100));

		// Checked after every destruction. With no attackers left, isVictory picks victory or
		// defeat; with no defenders left, it is victory. If both reach zero on one event, the
		// attacker branch decides.
		if(mGame.atkUnitRemaining == 0)
		{
			if(mGame.isVictory) mState.nextState = STATE.StateVictory;
			else mState.nextState = STATE.StateDefeat;
		}
		else if(mGame.defUnitRemaining == 0) mState.nextState = STATE.StateVictory;
	}

	private void OnStructureDestroyedDef(UnitStructure curStruct)
	{
		int bonus = GameDefs.BONUS_VP_DESTROY_STRUCTURE;
		// Bonuses add up per kill; e.g. two structures and one unit give 2 ×
		// BONUS_VP_DESTROY_STRUCTURE + 1 × BONUS_VP_DESTROY_UNIT, each shown as a green floating
		// label at the target.
		mBonusVp += bonus;
		mLblFloatPooler.Show("+" + bonus,curStruct.position,50,Color.green,true);
	}

	private void OnUnitDestroyedDef(UnitBase unit)
	{
		int bonus = GameDefs.BONUS_VP_DESTROY_UNIT;
		mBonusVp += bonus;
		mLblFloatPooler.Show("+" + bonus,unit.position,50,Color.green,true);
	}

	private void OnUnitSlotDestroyed(int slotIdx)
	{
		// Writes UNITS.NONE at that index in the player's own attack deploy config, clearing the
		// lost slot.
		CfgMgrFacade.Instance.myCfgGame.cfgDeployInfoAtk.TypeSet(UNITS.NONE,slotIdx);
	}

	private void OnBtnGameEnd()
	{
		// Before the battle starts, the button leaves straight for defence setup with no summary;
		// afterwards it triggers StateRetreat.
		if(mState.curState == STATE.StatePreGame) SceneGameEnd();
		else mState.nextState = STATE.StateRetreat;
	}

	private void OnWndSummaryClosed()
	{
		// After a victory the quiz opens next and its close ends the scene; every other end state
		// leaves directly.
		if(mState.curState == STATE.StateVictory)
		{
			mWndQuiz.WndOpen();
		}
		else SceneGameEnd();
	}

	private void SceneGameEnd()
	{
		GlobalDataGame globalData = GlobalDataGame.Instance;
		// Clears the revenge flag before returning to defence setup with a white fade.
		globalData.isRevenge = false;
		SceneMgr sceneMgr = SceneMgr.Instance;
		sceneMgr.overlayColor = Color.white;
		sceneMgr.SetNextScene("SceneRTSGameDefenceSetup",SceneMgr.TRANSITION.FADE);
	}
}
