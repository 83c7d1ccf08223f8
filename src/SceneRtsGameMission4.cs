/*
 * Runs an aerial refueling mission. While in the game state, a local GAME_STATE machine cycles
 * Idle, Engaging, Engaged, NxtPlane and back to Idle. The game's fuel events set nextState for the
 * engaging, engaged and disengage steps. Engaged and NxtPlane move on by themselves after a
 * 5-second refuel and after the plane's move-out. HUD toggles choose whether the plane or the boom
 * is controlled and switch the camera. GameStart needs the fly-in done and the briefing over, and
 * both orders are handled: the pre-game entry checks mFlownIn, and StatePlaneFlyIn checks the
 * mission state.
 */
using UnityEngine;
using System.Collections;

public class SceneRtsGameMission4 : SceneRtsGameMissionBase
{
	enum GAME_STATE
	{
		StateIdle,
		StateEngaging,
		StateEngaged,
		StateNxtPlane
	}

	[SerializeField]	RtsHudMission4		mHudMission;

	RtsGameMission4	mGame;
	StateMachine<GAME_STATE> mState;

	/// <summary>
	/// Set once PlaneMoveIn completes; the pre-game entry reads it to decide whether to start at
	/// once.
	/// </summary>
	bool			mFlownIn;

	//-------------------------------------------
	protected override void OnAwake()
	{
		// Keeps the device screen from dimming during play.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		base.OnAwake();

		mGame = mGameAbstract as RtsGameMission4;
		mGame.mOnFuelEngaging	+= OnFuelEngaging;
		mGame.mOnFuelEngaged	+= OnFuelEngaged;
		mGame.mOnFuelDisengage	+= OnFuelDisengage;


		mHudMission.mOnToggleControl += OnToggleControl;
		mHudMission.mOnToggleCam	+= OnToggleCam;
	}

	//---------------------------------------------
	void OnToggleCam(bool isOn)
	{
		// The toggle value is inverted: on passes false to CamToggle.
		mGame.CamToggle(!isOn);
	}
	//--------------
	//---------------------------------------------
	void OnToggleControl(bool isOn)
	{
		// On selects the F16 and off selects the boom; the notice is then hidden by MsgHide(2).
		if(isOn == true)
		{
			mGame.controlType	= RtsGameMission4.CONTROL.PLANE;
			MsgSet("Controlling F16");
		}
		else
		{
			mGame.controlType	= RtsGameMission4.CONTROL.BOOM;
			MsgSet("Controlling Refueling Boom");
		}

		MsgHide(2);
	}
	//--------------
    protected override void OnStart()
    {
		base.OnStart();

		//--
		StartCoroutine( StatePlaneFlyIn());
    }
	//-------------------------------------------
	void OnFuelEngaged()
	{
		// mState exists only after StateGame is entered, so these fuel handlers require that state
		// to have begun.
		mState.nextState = GAME_STATE.StateEngaged;

		mHudMission.LblScoreSet(mGame.refueledCnt);
	}

	//-------------------------------------------
	void OnFuelDisengage()
	{
		mState.nextState = GAME_STATE.StateIdle;
	}
	//-------------------------------------------
	void OnFuelEngaging()
	{
		mState.nextState = GAME_STATE.StateEngaging;
	}
	//-------------
	//---------------------------------------------
	protected override int GameDurationGet()
	{
		return	240;	
	}
	//-------------------------------------------
	protected override void OnStateEnter(SceneRtsGameMissionBase.STATE curState)
	{
		GlobalDataGame	gData = GlobalDataGame.Instance;
		int rewardPoint = 0;
		switch(curState)
		{
		case	SceneRtsGameMissionBase.STATE.StateBriefing:
			mHudMission.toggleShow = false;
			StartCoroutine( StatePlaneFlyIn());
			break;

		case	SceneRtsGameMissionBase.STATE.StatePreGame:
			mHudMission.toggleShow = true;

			// If the plane has not arrived yet, StatePlaneFlyIn calls GameStart when its move-in
			// ends.
			if(mFlownIn == true)
				GameStart();

			break;

		case	SceneRtsGameMissionBase.STATE.StateGame:
			// A fresh machine is built each time the game state is entered, always starting at
			// Idle.
			mState = new StateMachine<GAME_STATE>(this, GAME_STATE.StateIdle);
			mState.Start(GAME_STATE.StateIdle);
			break;

		case	SceneRtsGameMissionBase.STATE.StateSuccess:
			rewardPoint = VpRewardGet();
			string successMsg = string.Format("You have successfully refueled {0} planes."
											  , mGame.refueledCnt);
			mWndSummary.ModeSuccessInit(successMsg, rewardPoint, "Time's Up");
			mWndSummary.WndOpen();
			gData.MyVptUpdate(rewardPoint);
			break;

		case	SceneRtsGameMissionBase.STATE.StateFail:
			mWndSummary.ModeFailInit("You failed to refuel any plane.");
			mWndSummary.WndOpen();
			break;
		}
	}
	//----------------------------------------
    protected override void OnStateExit(SceneRtsGameMissionBase.STATE curState)
    {
		switch(curState)
		{
		case	SceneRtsGameMissionBase.STATE.StateGame:
			// Stopping the machine ends the isUpdating loops in the state coroutines, and the
			// indicator is hidden.
			mState.Stop();

			mHudMission.indicatorShow = false;
			break;
		}
    }
	//--------------
	//---------------------------------------
	int	VpRewardGet()
	{
		// For example, 4 planes refueled gives 400 points.
		return (mGame.refueledCnt * 100);
	}
	//---------------------------------------------
	//-------------------------------------------
	IEnumerator StateIdle()
	{
		mHudMission.indicatorShow = true;
		mHudMission.IndicatorStatusSet(RtsHudMission4.CONN_STATUS.IDLE);

		while(mState.isUpdating == true)
		{
			mGame.ConnectionEval();

			// A distance above 100 shows red and anything else green: 120 is red, 80 is green.
			Color lblCol = mGame.distanceCur > 100f ? Color.red : Color.green;
			mHudMission.IndicatorLblSet(mGame.distanceCur, lblCol);
			yield return new WaitForEndOfFrame();
		}
	}
	//-------------------------------------------
	IEnumerator StateEngaging()
	{
		mHudMission.IndicatorStatusSet(RtsHudMission4.CONN_STATUS.CONNECTING);
		mHudMission.IndicatorLblAnimSet("Engaging", .75f);

		while(mState.isUpdating == true)
		{
			mGame.ConnectionEval();

			// Progress is the elapsed connection time over connDur, for example 1.5 / 3 gives 0.5.
			mHudMission.ProgressBarSet(mGame.elapsedTimeConn / mGame.connDur);

			yield return new WaitForEndOfFrame();
		}
	}
	//-------------------------------------------
	IEnumerator StateEngaged()
	{
		mHudMission.IndicatorStatusSet(RtsHudMission4.CONN_STATUS.CONNECTED);
		mHudMission.IndicatorLblAnimSet("Refueling", .75f);

		MsgSet("Engaged! Refueling...");

		float dur = 5;
		float	curTime = 0;
		// Refueling counts up to 5 seconds of frame time, or ends early when the machine stops.
		// Either way, Disconnect and the switch to NxtPlane follow.
		while(mState.isUpdating == true
				&& curTime < dur)
		{
			curTime += Time.deltaTime;

			mHudMission.ProgressBarSet(curTime / dur);

			yield return new WaitForEndOfFrame();
		}

		mGame.Disconnect();
		mState.nextState = GAME_STATE.StateNxtPlane;
	}
	//-------------------------------------------
	IEnumerator StateNxtPlane()
	{
		MsgSet("Refueling successful!");
		MsgHide(2);

		mHudMission.indicatorShow = false;

		// Idle is only re-entered after the refueled plane has finished moving out.
		yield return	StartCoroutine( mGame.PlaneMoveOut());

		mState.nextState = GAME_STATE.StateIdle;
	}
	//--------------
	//---------------------------------------------
	IEnumerator StatePlaneFlyIn()
	{
		yield return	StartCoroutine( mGame.PlaneMoveIn());

		// During the briefing, the start is left to the pre-game entry, which checks mFlownIn.
		if(curMissionState != SceneRtsGameMissionBase.STATE.StateBriefing)
			GameStart();

		mFlownIn = true;
	}
}
