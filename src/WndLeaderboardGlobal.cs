/*
 * Shows the global leaderboard through a fixed pool of rows. Init builds MAX_RESULT hidden
 * placeholder rows with alternating backgrounds and wires their events once. LeadersSet later
 * fills the rows in order from the server result, shows them and sets the scroll area's visible
 * count. Visit and label-update events from the rows are forwarded to subscribers.
 */
using UnityEngine;
using System;

[Serializable]
public class WndLeaderboardGlobal {
	private const int MAX_RESULT = 50;

	[SerializeField] private ScrollAreaLeaderboard mScrollArea;
	[SerializeField] private tk2dTextMesh mLblRetrieving;

	public event Action<PlayerInfo> mOnVisit;
	public event Action<tk2dTextMesh> mOnLblUpdate;

	private MaterialMaskClone mMatCloneAssign;
	private Color mColorRowDefault;
	private Color mColorRowMine;

	public void Init(Color rowDefault, Color rowMine, MaterialMaskClone matCloneAssign) {
		mMatCloneAssign = matCloneAssign;
		mMatCloneAssign.Init(mScrollArea.contentPrefab.gameObject);

		mColorRowDefault = rowDefault;
		mColorRowMine = rowMine;

		bool bgDefault = true;
		PlayerInfo dummy = new PlayerInfo(0, "DUMMY", 0, 0);
		for(int i = 0;i < MAX_RESULT;i++) {			
			PanelLeaderboardInfo newPanel = mScrollArea.EntryAdd(0, dummy, bgDefault);
			bgDefault = !bgDefault;
			newPanel.mOnBtnVisit += OnBtnVisit;
			newPanel.gameObject.SetActive(false);
			newPanel.mOnLblUpdate += OnLblUpdate;
			mMatCloneAssign.Assign(newPanel.gameObject);
		}
	}

	public void LeaderboardGlobalGet() {
		NetworkMgr.Instance.LeaderboardGet( LeadersSet);
	}


	public void LeadersSet(PlayerInfo[] leaders) {
		// A null result leaves the retrieving label and all rows unchanged.
		if(leaders == null) {
			return;
		}

		mLblRetrieving.gameObject.SetActive(false);

		int entryIdx = 0;
		int accountId = NetworkMgr.Instance.myAccountId;
		foreach(PlayerInfo curInfo in leaders) {
			// Entries past MAX_RESULT are dropped. Rows beyond the result count keep whatever
			// state they had before.
			if(entryIdx >= MAX_RESULT){ break;}
			
			PanelLeaderboardInfo panel = mScrollArea.EntryGet(entryIdx++);

			// entryIdx has already been incremented, so ranks start at 1.
			panel.InfoSet(entryIdx, curInfo);

			bool isMe = (curInfo.accountId == accountId);
			panel.bgRowColor = isMe? mColorRowMine: mColorRowDefault;
			panel.btnVisitShow = !isMe;

			panel.gameObject.SetActive(true);

			if(!panel.showRow && isMe) {
				panel.showRow = true;
			}
		}

		// The count passed is one more than the number of filled rows; for example, 10 leaders
		// give 11.
		mScrollArea.ItmVisibleCountSet(entryIdx + 1);
	}

	private void OnLblUpdate(tk2dTextMesh lbl) {
		if(mOnLblUpdate != null) {
			mOnLblUpdate(lbl);
		}
	}

	private void OnBtnVisit(PlayerInfo curInfo) {
		if(mOnVisit != null) {
			mOnVisit(curInfo);
		}
	}
}
