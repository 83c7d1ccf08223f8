/*
 * Signs in with Facebook and loads friends through Graph API calls. Sign-in takes two steps: a
 * good login reply asks for /me, and that reply's outcome is what gets broadcast. A failed or
 * cancelled login is broadcast at once. A friends reply replaces mFriends only when it succeeds,
 * but mOnFriendsLoaded hears the outcome either way.
 */
using UnityEngine;
using Facebook.Unity;
using System.Collections.Generic;

/// <summary>
/// Facebook sign-in: the signed-in user and friends come from the Graph API.
/// </summary>
public class SocialFB : SocialAbstract {

	override public void Init(){
		Debug.Log("SOCIAL FB INIT");
		if(!FB.IsInitialized){
			FB.Init(null);
		}
	}

	override protected void OnAuthenticate(){
		FB.LogInWithReadPermissions(new List<string>(){"public_profile", "user_friends"}, OnFBLogin);
	}

	override protected void OnFriendsLoad(){
		if(FriendLoadedEval()){return;}

		FB.API("/me/friends", HttpMethod.GET, OnFBFriendsLoaded);
	}

	private void OnFBLogin(ILoginResult result){
		// A missing access token also counts as failure.
		bool success = result.Error == null && !result.Cancelled && result.AccessToken != null;
		if(success){
			Debug.Log("Successfully authenticated. Social Id: " + result.AccessToken.UserId);
			FB.API("/me", HttpMethod.GET, OnFBMeLoaded);
			return;
		}
		BroadcastAuthentication(false, "Facebook Authentication Failed.");
	}

	private void OnFBMeLoaded(IGraphResult result){
		bool success = result.Error == null;
		if(success){
			mMyUser = new UserInfo((string)result.ResultDictionary["id"], (string)result.ResultDictionary["name"], null);
		}

		string text = success ? "Facebook Authentication Successful." : "Facebook Authentication Failed.";
		BroadcastAuthentication(success, text);
	}

	private void OnFBFriendsLoaded(IGraphResult result){
		bool success = result.Error == null;
		if(success){
			var friends = new List<UserInfo>();
			// Each entry of "data" is a dictionary holding the friend's id and name.
			foreach (object friend in (List<object>)result.ResultDictionary["data"]) {
				var info = (Dictionary<string, object>)friend;
				friends.Add(new UserInfo((string)info["id"], (string)info["name"], null));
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
