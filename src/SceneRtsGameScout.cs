/*
 * Shows the current opponent's base read-only. OnAwake fills the HUD with their info and, unless
 * the player is only visiting, with the rewards an attack would give; OnStart then loads the
 * opponent's layout. The attack button moves to the attack scene only when the player has attack
 * units and can pay the attack cost.
 */
using UnityEngine;

public class SceneRtsGameScout : SceneRtsGameBase
{
	[SerializeField] private RtsHudScout mHud = null;

	RtsGameScout mGame;

	override protected void OnAwake()
	{
		mGame = mGameAbstract as RtsGameScout;

		mHud.mOnBtnClick += OnHudBtnClick;

		GlobalDataGame globalData = GlobalDataGame.Instance;
		PlayerGameInfo oppGameInfo = globalData.playerInfoOpponentCur;
		PlayerInfo oppInfo = oppGameInfo.info;
		mHud.PlayerInfoInit(oppInfo.name,oppInfo.level,oppInfo.rep);

		// When visiting, the rewards and the attack button are hidden, leaving RETURN as the way
		// out.
		if(!globalData.isVisiting)
		{
			PlayerGameInfo playerInfoMine = globalData.playerGameInfoMine;
			int availVictPts;
			int availReps;
			int availExp;
			Rewards.AtkEvalReward(playerInfoMine, oppGameInfo, out availReps, out availVictPts, out availExp);
			mHud.hudReward.RewardSet(availReps, availVictPts, availExp);
		}
		else
		{
			mHud.rewardShow = false;
			mHud.btnAtkShow = false;
		}
	}

	override protected void OnStart()
	{
		CfgMgrFacade cfgFacade = CfgMgrFacade.Instance;
		PlayerGameCfg oppGameCfg = cfgFacade.oppCfgGame;
		print("PROGRESS:" + oppGameCfg.cfgUpgradeProgress);
		mGame.LayoutLoad(oppGameCfg.cfgJsonDefenseLayout,oppGameCfg.cfgJsonDecoLayout,oppGameCfg.cfgUpgradeProgress,oppGameCfg.cfgDeployInfoAtk,oppGameCfg.cfgDeployInfoDef,oppGameCfg.cfgDeployInfoDeco);

		SceneMgr sceneMgr = SceneMgr.Instance;
		sceneMgr.overlayColor = Color.white;
		sceneMgr.TransitionIn(SceneMgr.TRANSITION.FADE);
	}

	override protected void OnDisableExt()
	{
	}

	override protected void OnInputProcessGame(InputContext<RTSInputContext> input)
	{
	}

	override protected void OnInputProcessUI(InputContext<RTSInputContext> input)
	{
	}

	override protected void OnUpdate()
	{
	}

	private void OnHudBtnClick(RtsHudScout.BTN id)
	{
		switch(id)
		{
			case RtsHudScout.BTN.RETURN:
				SceneMgr.Instance.SetNextScene("SceneRTSGameDefenceSetup",SceneMgr.TRANSITION.FADE);
				break;

			case RtsHudScout.BTN.ATTACK:
				if(OnOppAtkEval())
				{
					// VP are spent only after the unit check passes; if MyVptSpend returns false,
					// the scene does not change.
					if(GlobalDataGame.Instance.MyVptSpend(CfgMgrFacade.Instance.atkCost))
					{
						SceneMgr.Instance.SetNextScene("SceneRTSGameAttack",SceneMgr.TRANSITION.FADE);
					}
				}
				break;
		}
	}

	private bool OnOppAtkEval()
	{
		bool hasUnits = !CfgMgrFacade.Instance.myCfgGame.cfgDeployInfoAtk.IsEmpty();
		if(!hasUnits) Notifier.Instance.Show(StringDefs.StrGet(STR_DEF.NO_UNITS_TO_ATK),Color.red);
		return hasUnits;
	}

	/// <summary>
	/// This empty override keeps the music playing on leaving, instead of the base fade-out.
	/// </summary>
	override protected void OnNextScene(string scene)
	{
	}
}
