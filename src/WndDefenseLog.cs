/*
 * Defense log window. On wake it turns the global defense logs into scroll entries and records,
 * for each entry, which log it came from. Scouting or revenge from an entry looks up that log and
 * sets it as the current opponent. It then requests the opponent's layout from the network and,
 * once the layout is loaded, fades to the scout or attack scene. The clear button empties the logs
 * on the server, in global data and in the list, and then shows the empty label.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WndDefenseLog : WndModalTransitionBase<WndDefenseLog.BTN> 
{
	public enum BTN
	{
		CLOSE,
		CLEAR
	}

	[EnumArrayMapAttribute(typeof(BTN))]
	[SerializeField] private tk2dUIItem[] mBtns;

	[SerializeField] private ScrollAreaDefenseLog mScrollArea;

	[SerializeField] private tk2dTextMesh mLblEmpty;

	[SerializeField] private MaterialMaskClone mMatCloneAssign = new MaterialMaskClone();

	public event Action<PlayerInfo> mOnPlayerScout;

	// Position in defenseLogs of each entry added from the logs, by entry index.
	private readonly List<int> mLogIdx = new List<int>();

	protected override void OnAwake()
	{
		mMatCloneAssign.Init(mScrollArea.contentPrefab.gameObject);

		ForceBuild();

		var globalDataGame = GlobalDataGame.Instance;
		if (globalDataGame.defenseLogs != null)
		{
			// Starts at -1 so that the increment at the top of the loop makes it the current log's
			// index, with null logs counted too. Logs [A, null, B] give mLogIdx [0, 2].
			int logIdx = -1;
			foreach (var log in globalDataGame.defenseLogs)
			{
				logIdx++;
				if (log == null)
					continue;

				var playerInfo = log.playerInfo;

				// Each entry's position in defenseLogs is recorded for the scout and revenge handlers.
				mLogIdx.Add(logIdx);
				EntryAdd(playerInfo.nameWithRank, playerInfo.level, log.isWin, log.vp, log.rp, log.unitsDeployed, log.unitsDestroyed, DateTimeElapsed.DateElapsed(log.dateUtc), log.revenge);
			}
		}
	}

	public void EntryAdd(string oppName, int oppLvl, bool isWin, int vp, int rp, int[] deployed, int[] destroyed, string lblTim, bool revenge)
	{
		// The first entry added hides the empty label; ClearAll shows it again.
		if(mLblEmpty.gameObject.activeSelf)
			mLblEmpty.gameObject.SetActive(false);

		var entry = mScrollArea.EntryAdd(oppName, oppLvl, isWin, vp, rp, deployed, destroyed, lblTim, revenge);
		entry.mOnScout += OnEntryScout;
		entry.mOnRevenge += OnEntryRevenge;

		mMatCloneAssign.Assign(entry.gameObject);
	}

	public void ClearAll()
	{
		mScrollArea.ClearAll();
		mLogIdx.Clear();

		mLblEmpty.gameObject.SetActive(true);
	}

	protected override tk2dUIItem[] BtnsGet()
	{
		return mBtns;
	}

	protected override void OnBtnClicked(BTN btnId)
	{
		if (btnId == BTN.CLEAR)
		{
			NetworkMgr.Instance.DefenseLogClear();
			GlobalDataGame.Instance.defenseLogs = null;
			ClearAll();
		}
	}
	
	void OnEntryRevenge(int idx)
	{
		// Turns the entry index into the defenseLogs index. The lambda below captures this index
		// for the server update.
		idx = mLogIdx[idx];
		var curLog = GlobalDataGame.Instance.defenseLogs[idx];
		var player = new PlayerGameInfo(curLog.playerInfo, 0);

		GlobalDataGame.Instance.playerInfoOpponentCur = player;

		// Runs only from the online check's callback. It clears the revenge flag, stores the log
		// on the server at its index, flags revenge and fades to the attack scene.
		Action buildLayout = () => {
			curLog.revenge = false;
			NetworkMgr.Instance.DefenseLogUpdate(idx, curLog.JsonSerialize());

			GlobalDataGame.Instance.isRevenge = true;
			SceneMgr.Instance.overlayColor = Color.white;
			SceneMgr.Instance.SetNextScene("SceneRTSGameAttack", SceneMgr.TRANSITION.FADE);
		};

		NetworkMgr.Instance.OpponentLayoutInfoGetOnlineChk(player.info.accountId, buildLayout);

	}

	void OnEntryScout(int idx)
	{
		GlobalDataGame gameData = GlobalDataGame.Instance;

		// After a clear the logs are null, so scouting does nothing.
		if (gameData.defenseLogs == null)
			return;

		idx = mLogIdx[idx];

		var curLog = GlobalDataGame.Instance.defenseLogs[idx];
		var player = new PlayerGameInfo(curLog.playerInfo, 0);

		GlobalDataGame.Instance.playerInfoOpponentCur = player;

		gameData.isVisiting = true;

		Action scoutLayout = () => {
			SceneMgr.Instance.overlayColor = Color.white;
			SceneMgr.Instance.SetNextScene("SceneRTSGameScout", SceneMgr.TRANSITION.FADE);
		};

		NetworkMgr.Instance.OpponentLayoutInfoGet(player.info.accountId, scoutLayout);
	}
}
