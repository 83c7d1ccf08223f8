/*
 * Base for platform social services. Instance lazily creates a persistent GameObject holding a
 * SocialFB component. Subclasses implement the authenticate and friend-loading hooks and report
 * back through BroadcastAuthentication and the stored callbacks.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;

abstract public class SocialAbstract : MonoBehaviour {

	static private SocialAbstract mInstance;

	protected   UserInfo            mMyUser;
	protected   UserInfo[]          mFriends;

	private     Action<bool, string>   mOnAuthenticated;
	protected   Action<bool>        mOnFriendsLoaded;

	abstract public void Init();

	abstract public void Share();

	abstract protected void OnAuthenticate();
	abstract protected void OnFriendsLoad();



	public static SocialAbstract Instance{
		get{
			// mInstance is assigned only here, so a subclass placed in a scene is not what
			// Instance returns.
			if(mInstance == null){
				GameObject obj = new GameObject("SocialAbstract");
				mInstance      = obj.AddComponent<SocialFB>();
			}

			return mInstance;
		}
	}

	public UserInfo[] friends{
		get{return mFriends;}
	}

	public UserInfo myInfo{
		get{return mMyUser;}
	}

	void Awake(){
		print("SOCIAL MGR AWAKE");
		DontDestroyOnLoad(gameObject);
	}

	public void Authenticate(Action<bool,string> OnAuthenticatedCb){
		// Only the latest callback is kept; each call replaces it.
		mOnAuthenticated = OnAuthenticatedCb;
		OnAuthenticate();
	}

	public void FriendsLoad(Action<bool> OnFriendsLoaded){
		mOnFriendsLoaded = OnFriendsLoaded;
		OnFriendsLoad();
	}

	/// <summary>
	/// Returns true and reports success when friends are already cached, letting a subclass skip
	/// reloading.
	/// </summary>
	protected bool FriendLoadedEval(){
		//Do we have friends info?
		if(mFriends != null){
			if(mOnFriendsLoaded != null){
				mOnFriendsLoaded(true);
			}
			return true;
		}
		return false;
	}

	protected void BroadcastAuthentication(bool status, string msg){
		if(msg == null){
			msg = string.Empty;
		}
		if(mOnAuthenticated != null){
			mOnAuthenticated(status, msg);
		}
	}
}
