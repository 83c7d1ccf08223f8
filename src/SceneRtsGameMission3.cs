/*
 * Runs an anti-submarine mission split between a water scene and a torpedo-guide minigame. In the
 * water scene, input is pumped to the game; in the minigame, SceneTorpedoGuide reads the input
 * context each frame. As the ContextRtsGameMission3 implementation, ProcessMsg receives game
 * events. These events set prompts, update the score and switch scenes: a deployed torpedo opens
 * the guide scene, and a finished guide returns to water. SceneToggle is the only place that sets
 * mCurScene. It changes the scene objects, fog, ambient light, input pumping and looping sounds
 * together. Time-out and fail first stop a running guide scene, then open their summaries.
 */
using UnityEngine;

public class SceneRtsGameMission3 : SceneRtsGameMissionBase, ContextRtsGameMission3
{
	public ContextRtsGameMission3Parent	contextParent{get;set;}

	//---------------------------------------------
	enum SCENE
	{
		WATER,
		TORPEDO_GUIDE
	}
	//------------
	const string	MSG_TODPEDO_DROP		= "Tap on the submarine's silhouette to drop the torpedo.";
	const string	MSG_TORPEDO_GUIDE		= "Steer the torpedo to the target submarine by tilting your device.";
	const string	MSG_SONAR_SHOW			= "Direct the Seahawk by tapping on the point on screen you want it to move to.";

	//---------------------------------------------
	[SerializeField]	GameObject			mSceneWater;
	[SerializeField]	Camera				mCamStencil;

	[SerializeField]	GameObject			mMaskDebug;

	[SerializeField]	Renderer			mCursorRen;
	[SerializeField]	Shader				mCursorShader;
	//------------
	[SerializeField][Header("Torpedo Minigame")]	SceneTorpedoGuide		mSceneTorpedoGuide;
	[SerializeField	]								HUDTorpedoGuide			mHUDTorpedoGuide;

	//---------------------------------------------
	[SerializeField]	bool			mDebug = true;

	/// <summary>
	/// Starts as WATER, the enum's default value, which matches the setup done in OnAwake.
	/// </summary>
	SCENE							mCurScene;
	RtsGameMission3					mGame;

	//---------------------------------------------
	HUDMission3		mHudMain;

	//---------------------------------------------
	protected override void OnAwake()
	{
		// A direct cast, so a game of any other type throws InvalidCastException here instead of
		// giving null.
		mGame = (RtsGameMission3)mGameAbstract;

		base.OnAwake();

		mHudMain = (HUDMission3)mHud;


		// The debug mask starts matching the reveal toggle; OnToggle sets it again from the
		// toggle's state.
		mMaskDebug.SetActive(mHudMain.toggleReveal.IsOn);

		mCursorRen.material.shader = mCursorShader;

		// Fog off fits the water scene, since SceneToggle sets fog to the opposite of
		// waterSceneOn.
		RenderSettings.fog = false;

		mSceneTorpedoGuide.ForceBuild();

		mHudMain.toggleReveal.gameObject.SetActive(false);
		mHudMain.btnTestTorpedoGuide.gameObject.SetActive(false);

		// The thunder loop belongs to the water scene; SceneToggle swaps it for the underwater
		// loop and back.
		AudioMgrDORVAVIA.Instance.PlayLoop(SFX_LOOP.THUNDER_STORM);
	}
	//--------------
	//---------------------------------------------
    protected override void OnUpdatePre()
    {
		// In water, the stencil camera copies the main camera's field of view every frame so both
		// render the same framing. In the guide scene, the input goes to the minigame instead.
		switch(mCurScene)
		{
		case	SCENE.WATER:
				float fov = Camera.main.fieldOfView;
				mCamStencil.fieldOfView = fov;
				break;

		case	SCENE.TORPEDO_GUIDE:
				mSceneTorpedoGuide.InputProcess(mInputContext);
				break;
		}
    }
	//---------------------------------------------
	protected override int GameDurationGet()
	{
		return	240;	
	}
    //---------------------------------------------
	void OnTorpedoDeployed()
	{
		SceneToggle(SCENE.TORPEDO_GUIDE);
	}
    //---------------------------------------------
    protected override void OnStateEnter(SceneRtsGameMissionBase.STATE curState)
    {
		GlobalDataGame	gData = GlobalDataGame.Instance;
		int			rewardPoint = 0;

		switch(curState)
		{
		case	SceneRtsGameMissionBase.STATE.StatePreGame:
				MsgSet("Tap on the Seahawk to activate it.");
				break;

		case	SceneRtsGameMissionBase.STATE.StateGame:
			// Coming from pre-game shows the sonar-wait prompt; entering from any other state
			// shows the water scene's prompt.
			if(prevMissionState != SceneRtsGameMissionBase.STATE.StatePreGame)
				MsgSceneShow(SCENE.WATER);
			else
				MsgSet("Wait for the dipping sonar to scan the surrounding area.");

			break;

		case	SceneRtsGameMissionBase.STATE.StateSuccess:
			rewardPoint = VpRewardGet();
			mWndSummary.ModeSuccessInit("Well done! You have successfully eliminated all the submarines.", rewardPoint, "MISSION SUCCESS!");
			mWndSummary.WndOpen();
			gData.MyVptUpdate(rewardPoint);
			break;

		case	SceneRtsGameMissionBase.STATE.StateOutOfTime:
			// A running guide scene is stopped and returned to water before the summary opens.
			SceneTorpedoStop();

			rewardPoint = VpRewardGet();

			string outOfTimeMsg = string.Format("You have successfully eliminated {0}", mGame.subDestroyed);
			// With 1 destroyed this ends "1 submarine."; with 3 it ends "3 submarines."
			outOfTimeMsg = mGame.subDestroyed > 1 ? outOfTimeMsg + " submarines." : outOfTimeMsg + " submarine.";

			mWndSummary.ModeOutOfTimeInit(outOfTimeMsg, rewardPoint, "Out of time");
			mWndSummary.WndOpen();
			// The title is overwritten after the window opens, replacing the one passed to
			// ModeOutOfTimeInit.
			mWndSummary.LblSet(WndGameSummaryMission.LBL.TITLE, "Game Over");

			gData.MyVptUpdate(rewardPoint);
			break;

		case	SceneRtsGameMissionBase.STATE.StateFail:
			SceneTorpedoStop();
			mWndSummary.ModeFailInit("You fail to eliminate any submarine.");
			mWndSummary.WndOpen();
			break;
		}
    }
	//--------------	
	int VpRewardGet()
	{
		// For example, 2 submarines destroyed gives 200 points.
		return	mGame.subDestroyed * 100;
	}
	//---------------------------------------------
	void SceneTorpedoStop()
	{
		// Does nothing when already in the water scene, so fail and time-out can call it
		// unconditionally.
		if(mCurScene != SCENE.TORPEDO_GUIDE)
			return;

		mSceneTorpedoGuide.GameOutOfTimeSet();
		SceneToggle(SCENE.WATER);
	}
	//---------------------------------------------
	void OnToggle(tk2dUIToggleButton toggle)
	{
		mMaskDebug.SetActive(toggle.IsOn);
	}
	//---------------------------------------------
	void MsgSceneShow(SCENE scene)
	{
		switch(scene)
		{
		case	SCENE.WATER:
			MsgSet(MSG_TODPEDO_DROP);
			break;

		case	SCENE.TORPEDO_GUIDE:
			MsgSet(MSG_TORPEDO_GUIDE);
			break;
		}
	}
	//--------------
	//---------------------------------------------
	void SceneToggle(SCENE scene)
	{
		// Returning to water always goes ahead. Entering the guide scene is skipped when
		// timer.timeCur is at or below 1: for example, at 0.8 nothing changes and the scene stays
		// water.
		bool waterSceneOn = scene == SCENE.WATER ? true : false;

		//--
		if(waterSceneOn == false 
				&& mGame.timer.timeCur <= 1f)	// game time is about to end
			return;
		//--
		MsgSceneShow(scene);

		// The game is told of the switch before the scene objects are swapped.
		mGame.OnSceneSwitch();

		//--------------------------------
		mSceneWater.SetActive(waterSceneOn);
		mSceneTorpedoGuide.gameObject.SetActive(!waterSceneOn);

		//--------------------------------
		RenderSettings.fog = !waterSceneOn;
		// Ambient light is 0.5 in water and 0.1 in the guide scene. Game input is pumped only in
		// water, since the guide scene takes input through InputProcess in OnUpdatePre.
		RenderSettings.ambientIntensity = waterSceneOn == true ? .5f : .1f;

		//--------------------------------
		mPumpInputToGame = waterSceneOn == true 
							? true : false;

		//--------------------------------
		mCurScene = scene;

		// The two loops are swapped so that only the current scene's loop plays.
		AudioMgrDORVAVIA	audioGame = AudioMgrDORVAVIA.Instance;
		if(waterSceneOn == true)
		{
			audioGame.StopLoop(SFX_LOOP.UNDERWATER_TORPEDO);
			audioGame.PlayLoop(SFX_LOOP.THUNDER_STORM);
		}
		else
		{
			audioGame.StopLoop(SFX_LOOP.THUNDER_STORM);
			audioGame.PlayLoop(SFX_LOOP.UNDERWATER_TORPEDO);
		}	
	}
	//---------------------------------------------
	//---------------------------------------------
	public object ProcessMsg(RtsGameMission3.GAME_MSG msg, params object[] param)
	{
		// ON_SUB_DESTROYED expects a Vector3 in param[0], and the HUD_ALTITUDE and
		// TORPEDO_GUIDE_HIT messages expect a bool there. A missing or mistyped param throws.
		// Every message returns null.
		switch(msg)
		{
		case	RtsGameMission3.GAME_MSG.TORPEDO_DEPLOYED:
				OnTorpedoDeployed();
			break;

		case	RtsGameMission3.GAME_MSG.SONAR_DEPLOYED:
				MsgSet(MSG_TODPEDO_DROP);
			break;

		case	RtsGameMission3.GAME_MSG.SONAR_RETRACT:
				MsgSet(MSG_SONAR_SHOW);
			break;

		case	RtsGameMission3.GAME_MSG.ON_SUB_DESTROYED:
			// Floats a +1 at the destroyed sub's position, then shows the total from subDestroyed.
			mHudMain.LblFloatingSet(1, (Vector3)param[0]);
			mHudMain.LblScoreSet(mGame.subDestroyed);
			break;

		case	RtsGameMission3.GAME_MSG.HUD_ALTITUDE_SHOW:
			bool show = (bool)param[0];
			// A false value changes nothing; the current message stays.
			if(show == true)
			{
				MsgHide();

			}
			break;

		case	RtsGameMission3.GAME_MSG.HUD_ALTITUDE_DONE:
			bool onTarget = (bool)param[0];
			if(onTarget)
				MsgSet("Torpedo deployed!");
			else
				MsgSet(MSG_TODPEDO_DROP);
			break;

		case	RtsGameMission3.GAME_MSG.TORPEDO_GUIDE_DONE:
				// Returning to water restores fog off, the thunder loop and input to the game.
				SceneToggle(SCENE.WATER);
			break;

		case	RtsGameMission3.GAME_MSG.TORPEDO_GUIDE_HIT:
			bool	hitSuccessful = (bool)param[0];
			MsgSet(hitSuccessful == true
						? "Target eliminated!"
						: "Missed Target!");
			break;
		}

		return null;
	}
}
