/*
 * Uses Unity's Social.localUser to authenticate and load friends, stores the local user and the
 * friend list as UserInfo, and passes the success flag back to the stored callbacks.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;

public class SocialIOS : SocialAbstract {

	override public void Init(){
		Debug.Log("SOCIAL IOS INIT");
	}

	override protected void OnAuthenticate(){
		Social.localUser.Authenticate(OnSocialAuthenticate);
	}

	/// <summary>
	/// Always asks for a reload; cached friends are not checked first.
	/// </summary>
	override protected void OnFriendsLoad(){
		Social.localUser.LoadFriends(OnSocialFriendsLoaded);
	}

	private void OnSocialAuthenticate(bool success){
		if(success){
			ILocalUser usr = Social.localUser;
			Debug.Log("Successfully authenticated. Social Id: " + usr.id);
			mMyUser = new UserInfo(usr.id, usr.userName, usr.image);
		}

		BroadcastAuthentication(success, string.Empty);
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

		// On failure mFriends keeps whatever it held before, and the callback still receives
		// false.
		if(mOnFriendsLoaded != null){
			mOnFriendsLoaded(success);
		}
	}

	override public void Share(){

	}
}
