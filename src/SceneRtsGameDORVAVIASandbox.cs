/*
 * Test scene where the HUD picks attack units from a fixed bottom panel and defence structures
 * from the top panel, and a toggle switches the player's faction.
 */
using UnityEngine;

public sealed class SceneRtsGameDORVAVIASandbox : SceneRtsGameBase
{
	[SerializeField] private RtsHudSandbox mHud = null;

	RtsGameSandbox mGame;

	override protected void OnAwake()
	{
		mGame = GetComponentInChildren<RtsGameSandbox>();
	}

	override protected void OnStart()
	{
		// Twelve bottom slots: four of each of three aircraft types.
		UNITS[] bottomPanelUnits = new UNITS[]{UNITS.AIR_APACHE,UNITS.AIR_APACHE,UNITS.AIR_APACHE,UNITS.AIR_APACHE,
		UNITS.AIR_F15,UNITS.AIR_F15,UNITS.AIR_F15,UNITS.AIR_F15,
		UNITS.AIR_F16,UNITS.AIR_F16,UNITS.AIR_F16,UNITS.AIR_F16};
		mHud.DeployPanelBotInit(bottomPanelUnits);
		mHud.mOnToggleFaction += OnHudToggleFaction;
		mHud.btnBack.OnClick += OnBtnBack;
	}

	override protected void OnDisableExt()
	{
	}
		
	override protected void OnUpdate()
	{
	}

	override protected void OnInputProcessUI(InputContext<RTSInputContext> input)
	{
		RTSInputContext curInputContext = mInputContext.curContext;

		switch(curInputContext)
		{
			case RTSInputContext.DRAG_BEGIN:
				// A drag starting on the UI takes the top panel's structure type for placement.
				mGame.curSelectedStructTypeDef = mHud.structCurTop;
				break;
		}
	}

	override protected void OnInputProcessGame(InputContext<RTSInputContext> input)
	{
		switch(mInputContext.curContext)
		{
			case RTSInputContext.IDLE:
			break;

			case RTSInputContext.SELECT:
				// A select in the game area takes the bottom panel's unit type and clears the top
				// panel selection.
				mGame.curSelectedUnitTypeAtk = mHud.unitCurBot;
				mHud.UnitPanelResetTop();
				break;

			case RTSInputContext.DROP:
				mHud.UnitPanelResetTop();
				break;
		}
	}

	private void OnHudToggleFaction(bool toggle)
	{
		// The toggle switches the player's faction between OFFENSE (true) and DEFENSE (false).
		mUnitMgrFacade.playerFaction = toggle ? FACTION.OFFENSE:FACTION.DEFENSE;
		mGame.FactionUpdate();
	}

	private void OnBtnBack()
	{
		SceneMgr.Instance.SetNextScene("SceneRTSGameDefenceSetup",SceneMgr.TRANSITION.FADE);
	}
}
