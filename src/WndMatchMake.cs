/*
 * A modal window that lists opponents the player can attack or scout. RESCAN first gates on
 * MyVptSpend with false, then starts a coroutine that hides the list, asks the network for six
 * opponents and rebuilds the entries from the reply. Only after that does it call MyVptSpend with
 * true. Picking an entry stores that opponent as the current one and requests its layout. When the
 * layout arrives, the window fades to the scout or attack scene. mOppList is filled in the same
 * order as the scroll entries, so an entry's index picks its opponent directly.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class WndMatchMake : WndModalTransitionBase<WndMatchMake.BTN> {
	public enum BTN {
		CLOSE,
		RESCAN,
		SCROLL_L,
		SCROLL_R,

		/// <summary>
		/// Hidden in OnAwake and not handled in OnBtnClicked.
		/// </summary>
		RESCAN_DEBUG,
	}

	/// <summary>
	/// Type of the request step OnScanning runs: it receives the callback to invoke with the
	/// fetched opponents.
	/// </summary>
	private delegate void OppRequestDelegate(Action<PlayerGameInfo[]> cb);

	[SerializeField]
	[EnumArrayMap(typeof(BTN))]
	private tk2dUIItem[] mBtns;

	[SerializeField]
	private ScrollAreaMatchMake mScrollArea;

	[SerializeField]
	private GameObject mLblEmpty;

	[SerializeField]
	private GameObject mLblScanning;

	[SerializeField]
	private tk2dTextMesh mLblScanCost;

	//--------------------------
	private WndTransitionSkew mSkew;
	/// <summary>
	/// Read by OnLayoutLoadedOpponent to choose the scene and whether the attack cost is spent.
	/// </summary>
	private bool mIsScout;
	/// <summary>
	/// Must be set through OnAtkEvalCbSet before any attack click, because OnEntryClickedAtk
	/// invokes it without a null check.
	/// </summary>
	private Func<bool> mAtkEval;
	/// <summary>
	/// Parallel to the scroll entries: index i here belongs to entry i.
	/// </summary>
	private List<PlayerGameInfo> mOppList;

	//================================
	protected override void OnAwake() {
		mSkew = GetComponent<WndTransitionSkew>();
		mScrollArea.mOnLblUpdate += LblUpdate;
		mBtns[(int)BTN.RESCAN_DEBUG].gameObject.SetActive(false);
	}

	private void Start() {
		CostSetup();
	}

	private void LateUpdate() {
		// While scanning, BtnEnableAll has turned every button off and OnScanning turns them back
		// on, so the scroll buttons are left alone.
		if (mLblScanning.activeSelf) return;

		tk2dUIItem btnL = mBtns[(int)BTN.SCROLL_L];
		tk2dUIItem btnR = mBtns[(int)BTN.SCROLL_R];

		// curRatio runs from 0 at the first entry to 1 at the last. At 0 only the right button
		// works, and at 1 only the left.
		btnL.enabled = mScrollArea.curRatio>0;
		btnR.enabled = mScrollArea.curRatio<1;
	}

	private void CostSetup() {
		CfgMgrFacade mgrFacade = CfgMgrFacade.Instance;
		LblSet(mLblScanCost, mgrFacade.scanCost);
		mScrollArea.AtkCostUpdate(mgrFacade.atkCost);
	}

	public void OnAtkEvalCbSet(Func<bool> cb) {
		this.mAtkEval = cb;
	}

	public void OpponentEntrySetup() {
		print("SET UPP");

		mScrollArea.ClearAll();
		mOppList = new List<PlayerGameInfo>();
		print("OPP LISST:"+mOppList.Count);

		GlobalDataGame globalData = GlobalDataGame.Instance;
		CfgMgrFacade mgrFacade = CfgMgrFacade.Instance;

		PlayerGameInfo[] opponents = globalData.playerInfoOpponents;
		PlayerGameInfo player = globalData.playerGameInfoMine;

		// Opponents with null info are skipped for both the entry list and mOppList, which keeps
		// indices aligned. For example, if element 2 of six is null, five entries are made and
		// entry 2 maps to element 3.
		for(int i=0; i<opponents.Length; i++) {
			PlayerGameInfo opp = opponents[i];
			if(opp.info==null) continue;

			int rewardRep;
			int rewardVp;
			int rewardXp;
			Rewards.AtkEvalReward(player, opp, out rewardRep, out rewardVp, out rewardXp);

			EntryAdd(opp.info, rewardRep, rewardVp, rewardXp, mgrFacade.atkCost);
			mOppList.Add(opp);
		}

		mSkew.OnInit();
	}

	public void EntryAdd(PlayerInfo oppInfo, int rewardRep, int rewardVp, int rewardXp, int atkCost) {
		// The empty label is hidden as soon as the first entry arrives.
		if(mLblEmpty.activeSelf) {
			mLblEmpty.SetActive(false);
		}

		PanelMatchMakeEntry entry = mScrollArea.EntryAdd();
		entry.EntrySet(oppInfo.nameWithRank, 
					   oppInfo.level, 
					   oppInfo.rep, 
					   rewardRep, 
					   rewardVp, 
					   rewardXp, 
					   atkCost);
		entry.mOnBtnClickAtk += OnEntryClickedAtk;
		entry.mOnBtnClickScout += OnEntryClickedScout;

		// Passes the entry's renderers, including inactive ones, to the modal's
		// MaterialCloneAssign, like the window's own items.
		UiItmAdd(entry.gameObject);
	}

	private void OnEntryClickedAtk(int idx) {
		// An attack needs both the MyVptSpend check and the mAtkEval callback to return true.
		// Otherwise the click is dropped and nothing is selected.
		if(!GlobalDataGame.Instance.MyVptSpend(CfgMgrFacade.Instance.atkCost, false)) return;
		if(!mAtkEval()) return;

		OppSelectedSet(idx);
		mIsScout = false;
	}

	/// <summary>
	/// Scouting has no cost check.
	/// </summary>
	private void OnEntryClickedScout(int idx) {
		OppSelectedSet(idx);
		mIsScout = true;
	}

	private void OppSelectedSet(int idx) {
		PlayerGameInfo opp = mOppList[idx];
		GlobalDataGame.Instance.playerInfoOpponentCur = opp;

		NetworkMgr netMgr = NetworkMgr.Instance;
		// OnLayoutLoadedOpponent runs as the completion callback and reads mIsScout.
		netMgr.OpponentLayoutInfoGetOnlineChk(opp.info.accountId, OnLayoutLoadedOpponent);
	}

	private void OnLayoutLoadedOpponent() {
		CfgMgrFacade mgrCfg = CfgMgrFacade.Instance;
		GlobalDataGame globalData = GlobalDataGame.Instance;
		SceneMgr sceneMgr = SceneMgr.Instance;

		globalData.isVisiting = false;

		string scene = "SceneRTSGameScout";
		if(!mIsScout) {
			// The attack cost is spent with true only here, after the opponent's layout has
			// loaded.
			globalData.MyVptSpend(mgrCfg.atkCost,true);
			scene = "SceneRTSGameAttack";
		}

		sceneMgr.overlayColor = Color.white;
		sceneMgr.SetNextScene(scene, SceneMgr.TRANSITION.FADE);
	}

	private void SetNxtScene(string scene) {
		SceneMgr sceneMgr = SceneMgr.Instance;
		sceneMgr.overlayColor = Color.white;
		sceneMgr.SetNextScene(scene, SceneMgr.TRANSITION.FADE);
	}

	public void OnUpgradeProgress(CfgUpgradeInfo.VOC voc, int lvl) {
		// Only an AIRIX upgrade refreshes the cost labels; the level is ignored.
		if(voc==CfgUpgradeInfo.VOC.AIRIX) CostSetup();
	}
	//MATCH MAKE---------------
	private void ScanOpp() {
		if(!GlobalDataGame.Instance.MyVptSpend(CfgMgrFacade.Instance.scanCost, false)) return;

		StartCoroutine(OnScanning(OppRequest));
	}

	/// <summary>
	/// Hides the list and the empty label and blocks all input until the request's callback has
	/// rebuilt the entries.
	/// </summary>
	private IEnumerator OnScanning(OppRequestDelegate RequestCb) {
		mLblScanning.SetActive(true);
		mScrollArea.gameObject.SetActive(false);
		mLblEmpty.SetActive(false);
		BtnEnableAll(false);

		bool isDone = false;
		
		GlobalDataGame g = GlobalDataGame.Instance;
		Action<PlayerGameInfo[]> OnOpponentGetDone = delegate(PlayerGameInfo[] opponents) {
			g.playerInfoOpponents = opponents;
			OpponentEntrySetup();

			isDone = true;
			return;
		};

		RequestCb(OnOpponentGetDone);

		// The scanning label shows for at least one second even if the reply is instant. The loop
		// then polls each frame, and with no timeout it keeps waiting until the callback sets
		// isDone.
		yield return new WaitForSeconds(1f);
		while(!isDone) {
			yield return new WaitForEndOfFrame();
		}
	
		mLblScanning.SetActive(false);
		mScrollArea.gameObject.SetActive(true);
		BtnEnableAll(true);

		// The scan cost is spent with true only after the new list is shown.
		g.MyVptSpend(CfgMgrFacade.Instance.scanCost, true);
	}

	private void OppRequest(Action<PlayerGameInfo[]> OnOpponentGetDone) {
		NetworkMgr.Instance.OpponentListGet(6, OnOpponentGetDone);
	}

	//=========================
	private void LblSet(tk2dTextMesh lbl, int val) {
		lbl.text = Util.StrNumberFormat(val);
		// The text change goes through LblUpdate so the mesh is rebuilt with its material kept.
		LblUpdate(lbl);
	}

	//---------------------------
	protected override tk2dUIItem[] BtnsGet() {
		return mBtns;
	}

	private void BtnEnableAll(bool isEnable) {
		// Turns off tk2d input globally, not just this window's buttons.
		tk2dUIManager.Instance.InputEnabled = isEnable;

		for(int i=0; i<mBtns.Length; i++) {
			mBtns[i].enabled = isEnable;
		}
	}
	//---------------------------
	protected override void OnBtnClicked(BTN btnId) {
		switch(btnId) {
		case BTN.SCROLL_L: {
			mScrollArea.ScrollPrev();
			break;
		}
		
		case BTN.SCROLL_R: {
			mScrollArea.ScrollNxt();
			break;
		}

		case BTN.RESCAN: {
			ScanOpp();
			break;
		}
		}
	}
}
