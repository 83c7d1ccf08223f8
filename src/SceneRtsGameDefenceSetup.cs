/*
 * Home scene where the player arranges their own defence. It loads the saved layout, wires HUD and
 * structure-info buttons to windows, and saves each placed structure or decoration to the config
 * and the network. Much of the behaviour sits in four ServiceDefSetup objects created in OnAwake.
 * The scene calls their OnGameInfoInit after the layout loads and their UnInit when disabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneRtsGameDefenceSetup : SceneRtsGameBase
{
	[SerializeField] private RtsHudDefenceSetup mHud = null;
	[Header("WINDOWS")]
	[SerializeField] private WndUpgrades mWndUpgrades = null;
	[SerializeField] private WndEquipUnit mWndEquipUnit = null;
	[SerializeField] private WndEquipGBAD mWndEquipGBAD = null;
	[SerializeField] private WndUnitInfo mWndUnitInfo = null;
	[SerializeField] private WndLeaderboard mWndLeaderboard = null;
	[SerializeField] private WndDefenseLog mWndDefLog = null;
	[SerializeField] private WndSettings mWndSettings = null;
	[SerializeField] private WndMatchMake mWndMatchMake = null;
	[SerializeField] private WndBonusContent mWndBonus = null;
	[SerializeField] private WndMissionSelect mWndMission = null;
	[SerializeField] private WndDecoration mWndDeco = null;
	[SerializeField] private WndMsgBox mWndMsgBox = null;

	private RtsGameDefenceSetup mGame;
	private ServiceDefSetup[] mServices;

	/// <summary>
	/// Raised by OnStructureResetConfirmed after StructureReset has run; the null check skips it
	/// when nothing is subscribed.
	/// </summary>
	public event System.Action mOnStructureReset;

	override protected void OnAwake()
	{
		mGame = mGameAbstract as RtsGameDefenceSetup;
		mGame.OnBtnStructureClicked += OnStructureBtnClicked;

		mHud.mOnBtnClick += OnHudBtnClick;

		mWndEquipUnit.wnd.ForceBuild();
		mWndEquipGBAD.wnd.ForceBuild();
		mWndUnitInfo.ForceBuild();
		mWndMatchMake.ForceBuild();
		mWndLeaderboard.ForceBuild();
		mWndSettings.ForceBuild();
		mWndMission.ForceBuild();
		mWndDeco.ForceBuild();
		mWndMsgBox.ForceBuild();

		GlobalDataGame globalData = GlobalDataGame.Instance;
		globalData.mOnInsufficientVpNotify += OnInsufficientVpSpend;
		globalData.mOnVptUpdate += mHud.LblVpSet;
		globalData.mOnRepUpdate += mHud.LblRpSet;
		// Global player stats push VP, rep and XP changes straight into the HUD labels; these
		// handlers are removed again in OnDisableExt.
		globalData.mOnExpUpdate += mHud.LblXpSet;

		// Services are created after mGame is assigned, because their constructors take it along
		// with this scene and the HUD.
		ServiceInit();
	}

	private void ServiceInit()
	{
		List<ServiceDefSetup> services= new List<ServiceDefSetup>();
		services.Add(new ServiceDefSetupUI(this,mGame,mHud,mWndEquipUnit,mWndEquipGBAD,mWndMatchMake));
		services.Add(new ServiceDefSetupUpgrades(this,mGame,mHud));
		services.Add(new ServiceDefSetupSlotDeploy(this,mGame,mHud));
		services.Add(new ServiceDefSetupDeco(this,mGame,mHud,mWndDeco));

		mServices = services.ToArray();
	}

	override protected void OnDisableExt()
	{
		GlobalDataGame globalData = GlobalDataGame.Instance;
		// GlobalDataGame.Instance is checked for null because it may already be gone when the
		// scene is disabled.
		if(globalData != null)
		{
			globalData.mOnInsufficientVpNotify -= OnInsufficientVpSpend;
			globalData.mOnVptUpdate -= mHud.LblVpSet;
			globalData.mOnRepUpdate -= mHud.LblRpSet;
			globalData.mOnExpUpdate -= mHud.LblXpSet;
		}

		for(int i = 0; i < mServices.Length; i++)
		{
			mServices[i].UnInit();
		}
	}
		
	override protected void OnStart()
	{
		GameInfoInit();
	}

	private void GameInfoInit()
	{
		CfgMgrFacade cfgFacade = CfgMgrFacade.Instance;
		PlayerGameCfg myCfgGame = cfgFacade.myCfgGame;
		mGame.LayoutLoad(myCfgGame.cfgJsonDefenseLayout,myCfgGame.cfgJsonDecoLayout,myCfgGame.cfgUpgradeProgress,myCfgGame.cfgDeployInfoAtk,myCfgGame.cfgDeployInfoDef,myCfgGame.cfgDeployInfoDeco);

		// Removing before adding keeps exactly one subscription even if GameInfoInit runs more
		// than once.
		mGame.mOnStructurePlaced -= CfgLayoutDefenceSave;
		mGame.mOnStructurePlaced += CfgLayoutDefenceSave;
		mGame.mOnDecoPlaced -= CfgLayoutDecoSave;
		mGame.mOnDecoPlaced += CfgLayoutDecoSave;

		// Detaching from mOnGameInfoLoaded stops this method from running again on that event;
		// removing a handler that was never added does nothing.
		NetworkMgr.Instance.mOnGameInfoLoaded -= GameInfoInit;
		// Services are notified only after the layout is loaded and the save handlers are
		// attached.
		for(int i = 0; i < mServices.Length; i++)
		{
			mServices[i].OnGameInfoInit();
		}

		GlobalDataGame globalData = GlobalDataGame.Instance;
		PlayerInfo myInfo = globalData.playerInfoMine;
		mHud.PlayerInfoInit(myInfo.name,myInfo.level,myInfo.rep,globalData.victoryPts,myInfo.expCur);

		mWndMatchMake.OpponentEntrySetup();
	}

	override protected void OnUpdate()
	{
	}

	override protected void OnInputProcessUI(InputContext<RTSInputContext> input)
	{
		switch(mInputContext.curContext)
		{
			case RTSInputContext.IDLE:
				mHud.DeployPanelReset();
				break;

			case RTSInputContext.DRAG_BEGIN:
				mGame.curSelectedStructTypeDef = mHud.structSelected;
				break;

			case RTSInputContext.DRAG:
				if(mHud.structSelected != STRUCTURES.NONE)
				{
					// While a structure is dragged, the screen position is mapped to world space
					// through the tk2d screen camera; the placement preview shows only once the
					// pointer is outside the deploy panel.
					bool isWithinPanel = mHud.DeployPanelWithinBounds(tk2dCamera.Instance.ScreenCamera.ScreenToWorldPoint(input.scrnPosCur));
					mGame.StructureDeployDragPreviewShow(!isWithinPanel);
				}
				break;

			case RTSInputContext.SELECT:
			break;

			case RTSInputContext.DROP:
			break;
		}
	}

	override protected void OnInputProcessGame(InputContext<RTSInputContext> input)
	{
		RTSInputContext curInputContext = mInputContext.curContext;

		switch(curInputContext)
		{
			case RTSInputContext.IDLE:
				mHud.DeployPanelReset();
			break;
		}
	}

	private void OnStructureBtnClicked(AbstractRTSObject rtsObj, PanelStructureInfo.BTN btnType)
	{
		// REMOVE acts on the game's current selection whatever rtsObj is; the other buttons act
		// only when the clicked object is a UnitStructure.
		if(btnType == PanelStructureInfo.BTN.REMOVE)
		{
			mGame.RtsObjSelectedRemove();
		}
		else
		{
			UnitStructure curStructure = rtsObj as UnitStructure;
			if(curStructure != null)
			{
				switch(btnType)
				{
					case PanelStructureInfo.BTN.INFO:
					mWndUnitInfo.ShowInfo(curStructure.type);
					break;

					case PanelStructureInfo.BTN.UPGRADE:
						mWndUpgrades.curStructureType = curStructure.type;
						mWndUpgrades.WndOpen();
					break;

					case PanelStructureInfo.BTN.EQUIP_JET:
					mWndEquipUnit.wnd.WndOpen();
					break;

					case PanelStructureInfo.BTN.EQUIP_GBAD:
					mWndEquipGBAD.wnd.WndOpen();
					break;
				}
			}
		}
	}

	private void OnHudBtnClick(RtsHudDefenceSetup.BTN id)
	{
		// All HUD buttons are ignored while a decoration preview is active.
		if(mGame.decoPreview) return;

		switch(id)
		{
			case RtsHudDefenceSetup.BTN.MISSION:
				mWndMission.WndOpen();
				break;

			case RtsHudDefenceSetup.BTN.LEADERBOARD:
				mWndLeaderboard.WndOpen();
				break;

			case RtsHudDefenceSetup.BTN.DEFENSE_LOG:
				mWndDefLog.WndOpen();
				break;

			case RtsHudDefenceSetup.BTN.BONUS:
				mWndBonus.WndOpen();
				break;
			case RtsHudDefenceSetup.BTN.SETTINGS:
				mWndSettings.WndOpen();
				break;
			case RtsHudDefenceSetup.BTN.MATCH_MAKE:
				mWndMatchMake.WndOpen();
				break;
			case RtsHudDefenceSetup.BTN.RESET_STRUCTURE:
				tk2dUIItem okBtn = mWndMsgBox.BtnGet(WndMsgBox.BTN.OK);
				// Removing then re-adding the OK handler keeps a single subscription however many
				// times the reset box is opened.
				okBtn.OnClick -= OnStructureResetConfirmed; 
				okBtn.OnClick += OnStructureResetConfirmed;
				mWndMsgBox.WndOpen();
				break;
			case RtsHudDefenceSetup.BTN.DECO:
				mWndDeco.transitionDur = 0.4f;
				mWndDeco.WndOpen();
				break;
		}
	}

	private void OnStructureResetConfirmed()
	{
		CfgMgrFacade cfgFacade = CfgMgrFacade.Instance;
		// Resets structures from the player's own upgrade progress and deploy info, notifies
		// listeners, then closes the confirmation box.
		mGame.StructureReset(cfgFacade.myCfgGame.cfgUpgradeProgress,cfgFacade.myCfgGame.cfgDeployInfoAtk,cfgFacade.myCfgGame.cfgDeployInfoDef,cfgFacade.myCfgGame.cfgDeployInfoDeco);
		if(mOnStructureReset != null) mOnStructureReset();
		mWndMsgBox.WndClose();
	}

	private void OnInsufficientVpSpend()
	{
		Notifier.Instance.Show(StringDefs.StrGet(STR_DEF.INSUFFICIENT_VP),Color.red);
	}


	public void CfgLayoutDefenceSave()
	{
		// The layout JSON is stored in the local config first and then sent to the network;
		// CfgLayoutDecoSave does the same for decorations.
		string layoutJSONdata = mGame.LayoutGet();
		CfgMgrFacade.Instance.myCfgGame.cfgJsonDefenseLayout = layoutJSONdata;
		NetworkMgr.Instance.DefenseLayoutSave(layoutJSONdata);
	}

	public void CfgLayoutDecoSave()
	{
		string layoutJSONdata = mGame.LayoutDecoGet();
		CfgMgrFacade.Instance.myCfgGame.cfgJsonDecoLayout = layoutJSONdata;
		NetworkMgr.Instance.DecoLayoutSave(layoutJSONdata);
	}

	override protected void OnNextScene(string scene)
	{
		bool fade = true;
		// Moving to the tutorial or scout scene keeps the music playing; any other scene fades it
		// out, as the base does.
		switch(scene)
		{
			case "SceneRTSTutorialDef":
			case "SceneRTSGameScout":
				fade = false;
			break;
		}

		if(fade) FadeOutBgm();
	}
}
