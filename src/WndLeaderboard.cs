/*
 * Hosts the leaderboard modal with global and friends tabs, each run by a serializable helper that
 * shares the row colours and the material mask cloner. Awake initialises both helpers, subscribes
 * to their visit and item events, and activates the toggle group. Start loads friends, and every
 * window open requests the global board. A visit request fetches the opponent's layout; once it
 * loads, the code sets the visiting flag and moves to the scout scene.
 */
using UnityEngine;


public class WndLeaderboard : WndModalTransitionBase<WndLeaderboard.BTN>, IUIItmUpdateNotifier {
	private const int MAX_RESULT = 10;

	public enum BTN {
		CLOSE = 0,
	}

	[SerializeField][EnumArrayMapAttribute(typeof(BTN))] private tk2dUIItem[] mBtns;

	[SerializeField] private tk2dUIToggleButtonGroup mToggleGroup;

	[Space(10)]

	[SerializeField] private GameObject mContentGlobal;
	[SerializeField] private GameObject mContentFriends;
	
	[Space(10)]

	[SerializeField] private Color mColorRowDefault;
	[SerializeField] private Color mColorRowMine;

	[Space(10)]
	[SerializeField] private WndLeaderboardGlobal mGlobal = new WndLeaderboardGlobal();
	[SerializeField] private WndLeaderboardFriend mFriends = new WndLeaderboardFriend();
	[SerializeField] private MaterialMaskClone mMatCloneAssign = new MaterialMaskClone();

	private bool mVisiting;

	/// <summary>
	/// Label updates come only from global rows, because subscriptions go straight to the global
	/// helper.
	/// </summary>
	event System.Action<tk2dTextMesh> IUIItmUpdateNotifier.OnLblUpdate {
		add { mGlobal.mOnLblUpdate += value; }
		remove { mGlobal.mOnLblUpdate -= value; }
	}

	/// <summary>
	/// No sprite updates are ever raised, because subscriptions are discarded.
	/// </summary>
	event System.Action<tk2dSprite, string> IUIItmUpdateNotifier.OnSpriteUpdate  {
		add {  }
		remove { }
	}

	protected override void OnAwake() {
		mGlobal.Init(mColorRowDefault, mColorRowMine, mMatCloneAssign);
		mGlobal.mOnVisit += OnVisit;

		mFriends.Init(mColorRowDefault, mColorRowMine, mMatCloneAssign);
		mFriends.mOnVisit += OnVisit;
		mFriends.mOnItmAdded += OnItmFriendAdd;

		//need to hack out for mask to work: hidden at edit+play.
		mToggleGroup.gameObject.SetActive(true);
		mToggleGroup.OnChange += OnToggle;
		ForceBuild();
	}

	private void Start() {
		mFriends.FriendsGet();
	}

	protected override void OnWndOpen() {
		mGlobal.LeaderboardGlobalGet();
	}

	private void OnEnable() {
	}

	protected override tk2dUIItem[] BtnsGet() {
		return mBtns;
	}

	private void OnToggle(tk2dUIToggleButtonGroup toggleGroup) {
		// Index 0 selects the global tab, and any other index shows the friends tab.
		bool global = (toggleGroup.SelectedIndex == 0);
		mContentGlobal.SetActive(global);
		mContentFriends.SetActive(!global);
	}
		
	private void OnVisit(PlayerInfo player) {
		// The flag blocks further visits until OnLayoutLoadedOpponent clears it, so repeated
		// clicks send only one layout request.
		if(mVisiting) {
			return;
		}

		NetworkMgr.Instance.OpponentLayoutInfoGet(player.accountId, OnLayoutLoadedOpponent);

		// The opponent info is stored right after the request is sent, before the layout arrives.
		GlobalDataGame.Instance.playerInfoOpponentCur = new PlayerGameInfo(player, 0);

		mVisiting = true;
	}

	private void OnLayoutLoadedOpponent() {
		GlobalDataGame gdg = GlobalDataGame.Instance;
		gdg.isVisiting = true;

		SceneMgr.Instance.overlayColor = Color.white;
		SceneMgr.Instance.SetNextScene("SceneRTSGameScout", SceneMgr.TRANSITION.FADE);

		// If the layout callback never runs, the flag stays set and later visits are ignored.
		mVisiting = false;
	}

	private void OnItmFriendAdd(PanelLeaderboardInfo curPanel) {
		UiItmAdd(curPanel.gameObject);
	}
}
