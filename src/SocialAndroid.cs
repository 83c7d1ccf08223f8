using UnityEngine;
using UnityEngine.SocialPlatforms;
#if UNITY_ANDROID//We Need Certain References to be Available To Unity Editor Else BUILD FAILS.
using GooglePlayGames;
#endif
using System.Collections.Generic;

public class SocialAndroid : SocialAbstract {

	override public void Init(){
		Debug.Log("SOCIAL ANDROID INIT");
	}

	override protected void OnAuthenticate(){
		Social.localUser.Authenticate(OnSocialAuthenticate);
	}

	override protected void OnFriendsLoad(){
		if(FriendLoadedEval()){return;}

		Social.localUser.LoadFriends(OnSocialFriendsLoaded);
	}

	private void OnSocialAuthenticate(bool success){
		if(success){
			ILocalUser usr = Social.localUser;
			Debug.Log("Successfully authenticated. Social Id: " + usr.id);
			mMyUser = new UserInfo(usr.id, usr.userName, usr.image);
		}

		string text = success ? "Google Play Authentication Successful." : "Google Play Authentication Failed.";
		BroadcastAuthentication(success, text);
	}

	private void OnSocialFriendsLoaded(bool success){
		if(success){
			var friends = new List<UserInfo>();
			foreach (IUserProfile friend in Social.localUser.friends) {
				UserInfo friendInfo = new UserInfo(friend.id, friend.userName, friend.image);
				friends.Add(friendInfo);
			}
			mFriends = friends.ToArray();
		}
		else{
			Debug.Log("Load Friend failed.");
		}

		if(mOnFriendsLoaded != null){
			mOnFriendsLoaded(success);
		}


	}


	override public void Share(){

	}
}
