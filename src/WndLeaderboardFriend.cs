/*
 * Builds the friends tab of the leaderboard. FriendsGet reuses friend data cached in
 * GlobalDataGame when it exists. Otherwise it loads social friends, asks the server for their
 * leaderboard entries by social id, adds the local player, sorts with PlayerInfoComparerRep, and
 * caches both the sorted array and a map from PlayerInfo to social id. PanelSetup then adds one
 * row per player, fills names and images from social data, and raises mOnItmAdded for each row.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class WndLeaderboardFriend {
	[SerializeField] private ScrollAreaLeaderboard mScrollArea;
	[SerializeField] private WndLeaderboard mWndContainer;
	[SerializeField] private tk2dTextMesh mLblRetrieving;

	public event Action<PlayerInfo> mOnVisit;
	public event Action<PanelLeaderboardInfo> mOnItmAdded;

	private Color mColorRowDefault;
	private Color mColorRowMine;
	private MaterialMaskClone mMatCloneAssign;


	public void Init(Color rowDefault, Color rowMine, MaterialMaskClone matCloneAssign) {
		mMatCloneAssign = matCloneAssign;
		mColorRowDefault = rowDefault;
		mColorRowMine = rowMine;
	}
		
	public void FriendsGet() {
		SocialAbstract sa = SocialAbstract.Instance;
		GlobalDataGame gdg = GlobalDataGame.Instance;
		// A set playerInfoFriends acts as the cache, so the social and server requests are
		// skipped. Each PanelSetup call still adds a fresh set of rows.
		if(gdg.playerInfoFriends == null) {
			//start to get friends info.
			sa.FriendsLoad(OnFriendsLoaded);
		}
		else {
			PanelSetup();
		}
	}
		

	private void OnFriendsLoaded(bool success) {
		// On failure the code only logs, so the retrieving label stays visible.
		if(success) {
			UserInfo[] friendsSocial = SocialAbstract.Instance.friends;

			List<string> idSocials = new List<string>();
			for(int i = 0;i < friendsSocial.Length;i++) {
				idSocials.Add(friendsSocial[i].id);
			}

			NetworkMgr.Instance.LeaderboardFriendsGet(idSocials.ToArray(), OnLeaderboardFriendsRetrieved);
		}
		else {
			Debug.Log("Load Friend failed.");
		}
	}

	/// <summary>
	/// friendsInfo and socialIds are paired by index, so socialIds needs at least as many entries.
	/// Dictionary.Add throws on a duplicate key, so no PlayerInfo may appear twice under
	/// PlayerInfo's equality.
	/// </summary>
	private void OnLeaderboardFriendsRetrieved(PlayerInfo[] friendsInfo, string[] socialIds) {
		Debug.Log("FRIENDS LOADED");

		GlobalDataGame gdg = GlobalDataGame.Instance;
		SocialAbstract sa = SocialAbstract.Instance;

		Dictionary<PlayerInfo, string> friends = new Dictionary<PlayerInfo, string>();
		friends.Add(gdg.playerInfoMine, sa.myInfo.id);

		for(int i = 0;i < friendsInfo.Length;i++) {
			friends.Add(friendsInfo[i], socialIds[i]);
		}

		//prepare table...
		int cnt = friendsInfo.Length;
		// The array grows by one to hold the local player. For example, 4 friends give 5 entries,
		// with the local player at index 4 before sorting.
		Array.Resize(ref friendsInfo, cnt + 1);
		friendsInfo[cnt] = gdg.playerInfoMine;

		//sort..
		Array.Sort(friendsInfo,new PlayerInfoComparerRep());

		gdg.playerInfoFriends = friendsInfo;
		gdg.playerInfoSocialFriendMap = friends;

		PanelSetup();
	}

	private void PanelSetup() {
		mLblRetrieving.gameObject.SetActive(false);

		PlayerInfo[] players = GlobalDataGame.Instance.playerInfoFriends;
		Dictionary<PlayerInfo, string> friendsSocial = GlobalDataGame.Instance.playerInfoSocialFriendMap;

		int accountId = NetworkMgr.Instance.myAccountId;
		bool bgDefault = true;

		Transform wndTrans = mWndContainer.transform;
		Vector3 prevScale = wndTrans.localScale;
		// Rows are created while the window is at unit scale, and the previous scale is put back
		// after the loop.
		wndTrans.localScale = Vector3.one;

		for(int i = 0;i < players.Length;i++) {
			PlayerInfo curP = players[i];

			// The indexer throws for a player missing from the map; the cached array and map are
			// built together, so every entry has a key.
			UserInfo userSocial = SocialUserGet(friendsSocial[curP]);
			bool hasSocialInfo = (userSocial != null);
			bool isMe = (curP.accountId == accountId);

			// Rank is the sorted position plus one. The local row always passes true here, and
			// bgDefault keeps alternating regardless.
			PanelLeaderboardInfo panel = mScrollArea.EntryAdd(i + 1, curP, isMe? true : bgDefault);
			mMatCloneAssign.Assign(panel.gameObject);
			if(hasSocialInfo) {
				panel.playerName = userSocial.name;
			}

			panel.imgPlayer = hasSocialInfo? userSocial.image: null;
			
			panel.mOnBtnVisit += OnBtnVisit;

			panel.btnVisitShow = !isMe;
			panel.bgRowColor = isMe? mColorRowMine: mColorRowDefault;

			if(mOnItmAdded != null) {
				mOnItmAdded(panel);
			}

			bgDefault = !bgDefault;
		}

		wndTrans.localScale = prevScale;
	}


	/// <summary>
	/// Returns the local user's info when the id matches, and otherwise the first friend with that
	/// id. It returns null when local info is missing or there is no match.
	/// </summary>
	private UserInfo SocialUserGet(string socialId) {
		UserInfo me = SocialAbstract.Instance.myInfo;
		if(me == null) {
			return null;
		}

		if(me.id == socialId) {
			Debug.Log("MINEEE");
			return me;
		}

		UserInfo[] all = SocialAbstract.Instance.friends;
		Debug.Log("SOCIAL ID:" + socialId + " FRIENDS:" + all.Length);
		for(int i = 0;i < all.Length;i++) {
			if(all[i].id == socialId) {
				return all[i];
			}
		}

		return null;
	}


	private void OnBtnVisit(PlayerInfo curInfo) {
		if(mOnVisit != null) {
			mOnVisit(curInfo);
		}
	}
}
