/*
 * Runs the startup scene. It authenticates with the social service, checks the published build
 * version and connects to the game server. Once game data has loaded and the fade-in has finished,
 * it moves to the tutorial or the defence setup scene. Network callbacks are added in NetworkInit
 * and removed together in UnInstallNetworkCb. Connection errors retry after two seconds, up to
 * three attempts, and a maintenance reply offers a manual retry through the message box.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class SceneSplashScreen : MonoBehaviour {

[SerializeField] private tk2dTextMesh		mLblLoadinStatus;
[SerializeField] private tk2dTextMesh		mLblVersion;
[SerializeField] private WndEnterName		mWndEnterName;
[SerializeField] private WndMsgBox			mWndMsgBox;
[SerializeField] private tk2dSprite			mBg;
[SerializeField] private tk2dSprite			mTitle;
[SerializeField] private VersionLbl			mVersion;
[SerializeField] private string				mSignInId = "email3";

private bool			mLoggedIn;
private bool 			mDoneTransIn;
private bool 			mDoneLoading;
private int				mConnAttempt;

void Awake ()
{
	Screen.sleepTimeout = SleepTimeout.NeverSleep;
	Application.targetFrameRate = 60;
	SocialAbstract.Instance.Init();
	mLblVersion.text = mVersion.label;
}

// Use this for initialization
void Start () 
{		
	mWndEnterName.ForceBuild();
	mWndMsgBox.ForceBuild();
	Shader.SetGlobalColor("_GlobalTint", Color.white);
	mSignInId = null;

	// A user logged out by another device only sees the message. No authentication or connection
	// starts, so mDoneLoading is not set from this branch.
	if (NetworkMgr.Instance.loggedOutExistingUser)
	{
		mWndMsgBox.WndOpen();
		mWndMsgBox.ContentSet("Logged out", "You have been logged out as you have another device logged in.", false);
	}
	else
	{
		NetworkMgr.Instance.mOnShuttingDown += OnNetworkShuttingDown;
		SocialAbstract.Instance.Authenticate(OnSocialAuthenticated);
	}
	
	SceneMgr.Instance.TransitionIn(SceneMgr.TRANSITION.FADE);
	SceneMgr.Instance.mOnTransitionInDoneEvent += OnTransitionInDone;
	StartCoroutine(WaitForTransitionAndLoad());
}
 
void OnDisable()
{
	// During a network shutdown, removing the callbacks is left to OnNetworkShuttingDown.
	if(NetworkMgr.isShuttingDown == false)
		UnInstallNetworkCb();
}

void OnNetworkShuttingDown ()
{
	UnInstallNetworkCb();
}

void OnConnectionError (string errorMsg)
{
	StartCoroutine(Reconnect(errorMsg));
}

void UnInstallNetworkCb()
{
	NetworkMgr network = NetworkMgr.Instance;	
	network.mOnGameInfoStatus	-= LoadingStatusUpdate;
	network.mOnGameInfoLoaded	-= OnGameInfoLoadingDone;	
	network.mOnGameInfoInitEnter-= OnGameInfoInitFirstTimeEnter;
	network.mOnGameInfoInitUpdate-=OnGameInfoInitFirstTimeUpdate;
	network.mOnLogin			-= OnLogin;
	network.mOnConnectionError	-= OnConnectionError;		
}

void OnTransitionInDone()
{
	mDoneTransIn = true;
	Shader.WarmupAllShaders();
	SceneMgr.Instance.mOnTransitionInDoneEvent -= OnTransitionInDone;
}

void OnSocialAuthenticated(bool success, string authMsg)
{
	if (success)
	{
		print ("Successfully authenticated. Social Id: " + SocialAbstract.Instance.myInfo.id);
		// The version check, and through it the connection, starts only after authentication
		// succeeds; on failure the message stays on the status label.
		StartCoroutine(VersionVerify());
	}
	else
	{
		mLblLoadinStatus.text = authMsg;
	}	
}

void OnGameInfoInitFirstTimeEnter ()
{
	mWndEnterName.WndOpen();
	mWndEnterName.OnTransitionUpdate += OnWndTransitionUpdate;		
}

void OnWndTransitionUpdate(bool isTransin, float ratio)
{
	float ratioStrt = 0.5f;
	// The tint runs from 1 down to 0.5 while a window transitions in, and from 0.5 back to 1 while
	// it transitions out. At ratio 0.4, a transition in gives 0.8 and a transition out gives 0.7.
	float ratioNew = ratio * ratioStrt; 
	float colorTint = isTransin ? 1f - ratioNew : ratioStrt + ratioNew; 
	Color tint = new Color(colorTint, colorTint, colorTint, 1f);
	mBg.color = tint;
	mTitle.color = tint; 
}

string OnGameInfoInitFirstTimeUpdate()
{
	// Returns the entered name only after the name window has closed; null means it is still open.
	if (mWndEnterName.gameObject.activeSelf == false)
	{
		return mWndEnterName.playerName;
	}
	
	return null;
}

void LoadingStatusUpdate(string loadingStatus)
{
	mLblLoadinStatus.text = loadingStatus;
}

IEnumerator VersionVerify()
{
	mLblLoadinStatus.text = "Verifying Version...";
	UnityWebRequest req = UnityWebRequest.Get("https://game-live.example/version.txt");
	yield return req.Send();
	// A request error, an empty reply or an outdated version each stops here with a message, so
	// NetworkInit is never reached.
	if (req.isError)
	{
		mLblLoadinStatus.text = "Version verification error: "+req.error;
		yield break;
	}
	
	string version = req.downloadHandler.text;
	if (string.IsNullOrEmpty(version))
	{
		mLblLoadinStatus.text = "Version verification missing";
		yield break;
	}
	
	Debug.Log("BUILD VER:"+version);
	
	if(NetworkMgr.IsVersionOutdated(version))
	{
		mWndMsgBox.WndOpen();
		mWndMsgBox.ContentSet("New version available", "A new version is availble!\n\nPlease update via Google Play Store to continue.", false);
		mWndMsgBox.OnTransitionUpdate += OnWndTransitionUpdate;
		yield break;
	}
	
	NetworkInit(SocialAbstract.Instance.myInfo.id);
}

void NetworkInit(string signInId)
{
	NetworkMgr network = NetworkMgr.Instance;	
	network.mOnGameInfoStatus		+= LoadingStatusUpdate;
	network.mOnGameInfoLoaded		+= OnGameInfoLoadingDone;	
	network.mOnGameInfoInitEnter 	+= OnGameInfoInitFirstTimeEnter;
	network.mOnGameInfoInitUpdate 	+= OnGameInfoInitFirstTimeUpdate;
	network.mOnLogin				+= OnLogin;
	network.mOnConnectionError		+= OnConnectionError;
	
	// The id is kept so that Reconnect can connect again with the same sign-in.
	mSignInId = signInId;
	NetworkMgr.Instance.Connect(mSignInId);
	
	// Connection loss and the end of the logout countdown disconnect, reload this scene and clear
	// the system message; a manual logout does the same without clearing it.
	Action onLogoutForceful = delegate 
	{
		NetworkMgr.Instance.Disconnect();        
        SceneMgr.Instance.SetNextScene("SceneSplashScreen", SceneMgr.TRANSITION.FADE);		
		Notifier.Instance.SystemMsgShow(null);
	};
	
	Action onLogoutManual = delegate
	{
		NetworkMgr.Instance.Disconnect();			
		SceneMgr.Instance.SetNextScene("SceneSplashScreen", SceneMgr.TRANSITION.FADE);		
	};
	
	Action<string,int> onLogoutCountdown = delegate (string content, int curTime)
	{
		Notifier.Instance.SystemMsgShow(
			content + DateTimeElapsed.TimeFormat(curTime) );  
	};
	
	// These are assigned, not added, so each NetworkInit replaces the previous handlers.
	network.mOnConnectionLost = onLogoutForceful;
	network.mOnLogoutCountdown = onLogoutCountdown;
	network.mOnLogoutCountdownDone = onLogoutForceful;
	network.mOnLogOutExistingUser = onLogoutManual;	
}

IEnumerator Reconnect(string error)
{
	yield return new WaitForSeconds(2f);
	// Nothing in this class resets the counter, so error retries and maintenance retries share the
	// limit. Attempts 1 to 3 reconnect, and the fourth gives up.
	mConnAttempt ++;
	if (mConnAttempt > 3)
	{
		NetworkMgr.Instance.Disconnect();
		mLblLoadinStatus.text = "Unable to reach server. Please try again later";
		yield break;
	}
	
	string attempt = string.Format("Attempting to reconnect...(Attempt {0})", mConnAttempt);
	NetworkMgr.Instance.Connect(mSignInId);
	// An empty error, as passed from OnLoginRetry, shows only the attempt line.
	mLblLoadinStatus.text = string.IsNullOrEmpty(error) ? attempt : error + "\n" + attempt;
}

void OnLogin(bool success, string serverStatus)
{
	// Status "0" records the login result and "1" means maintenance; other values are ignored.
	if (serverStatus == "0")
	{		
		mLoggedIn = success;
	}
	else if(serverStatus == "1")
	{
		mWndMsgBox.WndOpen();
		mWndMsgBox.ContentSet("Maintenance Break", "Server is down for maintenance. Thank you for your patience.", true);
		mWndMsgBox.OnTransitionUpdate += OnWndTransitionUpdate;
		tk2dUIItem retrybtn = mWndMsgBox.BtnGet(WndMsgBox.BTN.TRY_AGAIN);
		// Removing first keeps a single retry handler if maintenance is reported again.
		retrybtn.OnUp -= OnLoginRetry;
		retrybtn.OnUp += OnLoginRetry;
	}
}

void OnLoginRetry()
{
	mWndMsgBox.WndClose();
	// The lambda captures only this, so each call's delegate equals the earlier one and the
	// removal on the next line keeps a single handler.
	var OnClose = new Action (() => 
	{
		StartCoroutine(Reconnect(string.Empty));				
	});
	mWndMsgBox.mOnWndClosed -= OnClose;
	mWndMsgBox.mOnWndClosed += OnClose;	
}

void OnGameInfoLoadingDone()
{
	mDoneLoading = true;        
}

IEnumerator WaitForTransitionAndLoad()
{
	// Checked once per frame until both flags are set.
	while(mDoneLoading == false || mDoneTransIn == false)
	{
		yield return new WaitForEndOfFrame();
	}
	
	SceneMgr scnMgr = SceneMgr.Instance;
	scnMgr.overlayColor = Color.white;
	string nxtScene = "SceneRTSGameDefenceSetup";
	// Players who have not finished the tutorial go to the tutorial scene instead.
	if (GlobalDataGame.Instance.isTutorialCompleted == false)
	{
		nxtScene = "SceneRTSTutorialDef";
	}
	scnMgr.SetNextScene( nxtScene, SceneMgr.TRANSITION.FADE);
}

}
