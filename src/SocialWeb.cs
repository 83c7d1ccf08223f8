/*
 * Supplies fixed social data without any platform call. Authentication succeeds at once with
 * mSignInId as the user id, and friend loading builds four fixed users and reports success
 * synchronously.
 */
using UnityEngine;
using System.Collections.Generic;

public class SocialWeb : SocialAbstract {

	public string mSignInId = "email3";

	override public void Init(){
		Debug.Log("SOCIAL WEB INIT");
	}

	override protected void OnAuthenticate(){
		mMyUser = new UserInfo(mSignInId, "JohnDoe", null);
		BroadcastAuthentication(true, "Web Authentication Successful.");
	}

	override protected void OnFriendsLoad(){
		Debug.Log("WEB FRIENDS LOAD");
		//MY USER
		if(mMyUser == null){
			mMyUser   = new UserInfo(mSignInId, "JohnDoe", null);
		}

		//FRIENDS
		string[] friendIds = new string[4]{"email1", "email5", "AAAA", "xxxx"};
		var friends        = new List<UserInfo>();
		for(int i=0; i < friendIds.Length; ++i){
			// Each name gets the loop index appended, 0 through 3.
			friends.Add(new UserInfo(friendIds[i], "JohnDoeFriend"+i, null));
		}

		mFriends = friends.ToArray();

		if(mOnFriendsLoaded != null){
			mOnFriendsLoaded(true);
		}
	}


	override public void Share(){

	}
}
