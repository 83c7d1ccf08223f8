/*
 * Base class for the game's server access: subclasses supply the transport through the abstract
 * calls and report back through the protected On... helpers, which forward to the public events
 * and status text. RetrieveInfoFromServer either creates an account or loads saved game info and
 * defense logs. Each step starts an asynchronous call and then polls a local isDone flag once per
 * frame until the callback sets it. After loading, it subscribes the save methods to
 * GlobalDataGame and CfgMgrFacade change events. A single instance is created on demand through
 * Instance, survives scene loads and is torn down on application quit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using System;


/// <summary>
/// Class to manage network operations
/// </summary>
public abstract class NetworkMgr : MonoBehaviour {

    //IMPORTANT: Define parameter used for client
    abstract protected void OnAwake();
    /// <summary>
    /// Marks that no account id is known yet; myAccountExists compares mAccountId against it.
    /// </summary>
    public const int ACC_ID_NONE = -1;

    /// <summary>
    /// Login method used.
    /// </summary>
    public abstract void Login();

    /// <summary>
    /// Gets an info for set of players given their accountId
    /// </summary>
    /// <param name="accIds"></param>
    /// <param name="OnDoneCb"></param>
    public abstract void PlayerInfosGet(int[] accIds, Action<PlayerGameInfo[]> OnDoneCb);

    public abstract void GameInfoInit(GameInfoGetHandler OnLoadCb);

    public abstract void DefenseLayoutSave(string json);

    public abstract void DecoLayoutSave(string json);

    public abstract void UpgradeInfoSave(string json);

    public abstract void UnitDeployInfoSetAtk(string json);

    public abstract void UnitDeployInfoSetDef(string json);

    public abstract void DecoDeployInfoSet(string json);

    public abstract void VictoryPtsSet(int vp);

    public abstract void ReputationPtsSet(int rep);

    public abstract void ExperiencePtsSet(int exp);

    public abstract void VictoryPtsCollectedDateSet(string date);

    public abstract void DefenseLogGet(Action<DefenseLog[]> onDoneCb);
    
    public abstract void DefenseLogUpdate(int slotIdx, string jsonLog);

    public abstract void DefenseLogClear();

    public abstract void ShieldReset();

    public abstract void OnOpponentLayoutInfoGet(int accId);

    public abstract void OpponentListGet(int numOpp, Action<PlayerGameInfo[]> OnDoneCb);

    public abstract void OpponentListGetDebug(int[] accIds, Action<PlayerGameInfo[]> OnDoneCb);

    public abstract void OpponentIsOnline(int accId, Action<bool> onDoneCb);

    public abstract void OpponentVictoryReputationUpdate(int accId, int vpUpdate, int rpUpdate, int xpUpdate, int vpCap);

    public abstract void OpponentDefenseLogUpdate(int accId, string jsonLog);

    /// <summary>
    /// The callback receives the new account id, the starting reputation, the starting victory
    /// points and the reward config, in that order, as AccountCreateProcess reads them.
    /// </summary>
    protected abstract void PlayerAccountCreate(string playerName, Action<int, int, int, string> OnDoneCb);

    public abstract void LeaderboardGet(Action<PlayerInfo[]> OnDoneCb);

    public abstract void LeaderboardFriendsGet(string[] socialIds, Action<PlayerInfo[], string[]> OnDoneCb);

    public abstract void Connect(string signInId);

    public abstract void Disconnect();

    public abstract void IsBonusAvailable(Action<bool, bool> OnDoneCb);

    public abstract void BonusCollectedSetPoster();

    public abstract void BonusCollectedSetTVC();

    public event Action<string> mOnGameInfoStatus;
    public event Action mOnGameInfoLoaded;
    public event Action<bool, string> mOnLogin;
    public event Action<string> mOnLoginError;
    public event Action mOnShuttingDown;
    public event Action<string> mOnConnectionError;
    public event Action mOnGameInfoInitEnter;
    /// <summary>
    /// These are plain delegate fields rather than events, so outside code can assign or clear them
    /// directly.
    /// </summary>
    public Action mOnConnectionLost;
    public Action mOnLogOutExistingUser;
    public Action<string, int> mOnLogoutCountdown;
    public Action mOnLogoutCountdownDone;
    /// <summary>
    /// Polled every frame during account creation until it returns a non-empty player name.
    /// </summary>
    public Func<string> mOnGameInfoInitUpdate;

    [SerializeField] protected string mSignInId = "YOUR_SIGN_IN_APP_ID";

    protected bool mIsInitilized = false;
    protected bool mLoggedOutExistingUser = false;

    /// <summary>
    /// Holds only one pending callback; each OpponentLayoutInfoGet call replaces it.
    /// </summary>
    private Action mOnOppInfoGet;

    public int myAccountId { get { return mAccountId; } }

    public bool myAccountExists { get { return mAccountId != ACC_ID_NONE; } }

    public bool loggedOutExistingUser { get { return mLoggedOutExistingUser; } }

    /// <summary>
    /// Reports true when no instance exists as well as after quit.
    /// </summary>
    public static bool isShuttingDown { get { if (mInstance != null) return mIsShuttingDown; else return true; } }

    public bool isInitialized { get { return mIsInitilized; } }

    protected int mAccountId = ACC_ID_NONE;

    protected NetworkMgr() { }

    protected void OnConnectionLost() {

        if (mOnConnectionLost!=null)
            mOnConnectionLost();
    }

    protected void OnLogOutExistingUser() {

        if(mOnLogOutExistingUser!=null)
            mOnLogOutExistingUser();
    }

    protected void OnLogin(bool success, string serverStatus) {

        if (mOnLogin != null)
            mOnLogin(success, serverStatus);
    }

    protected void OnLoginError(string errorMsg) {

        if (mOnLoginError != null)
            mOnLoginError(errorMsg);

        GameInfoStatusSet("Login Error [Reason]: "+errorMsg);
    }

    /// <summary>
    /// DontDestroyOnLoad keeps this object alive across scenes, then the subclass sets itself up in
    /// OnAwake.
    /// </summary>
    void Awake() {

        print("NETWORK MGR AWAKE");

        DontDestroyOnLoad(gameObject);

        OnAwake();
    }

    protected void PlayerInfoMineSet(PlayerInfo info) {

        GlobalDataGame.Instance.MyPlayerInfoInit(info);
    }

    /// <summary>
    /// Chooses account creation when mAccountId is still ACC_ID_NONE, otherwise loads the existing
    /// game info. The save handlers are subscribed only after that step finishes, so value changes
    /// made while loading are not sent to the server.
    /// </summary>
    protected IEnumerator RetrieveInfoFromServer() {

        print("RETRIEVE");
        if (!myAccountExists)
            yield return StartCoroutine(AccountCreateProcess());
        else
            yield return StartCoroutine(GameInfoRetrieve());

        GameInfoStatusSet("Retrieving Done");
        print("RETRIEVE DONE");

        var gbl = GlobalDataGame.Instance;

        gbl.mOnVptUpdate += VictoryPtsSet;
        gbl.mOnRepUpdate += ReputationPtsSet;
        gbl.mOnExpUpdate += ExperiencePtsSet;

        var cfgMgr = CfgMgrFacade.Instance;

        cfgMgr.mOnDeployInfoDefUpdate += UnitDeployInfoSetDef;
        cfgMgr.mOnDeployInfoAtkUpdate += UnitDeployInfoSetAtk;
        cfgMgr.mOnDeployInfoDecoUpdate += DecoDeployInfoSet;
        cfgMgr.mOnUpgradeProgressUpdate += UpgradeProgressUpdate;


        // isInitialized becomes true only here, after the load and the subscriptions.
        mIsInitilized = true;

        if (mOnGameInfoLoaded != null)
            mOnGameInfoLoaded();
    }

    IEnumerator AccountCreateProcess() {

        print("CREATE ACC");

        GameInfoStatusSet("Creating Account...");

        if (mOnGameInfoInitEnter != null)
            mOnGameInfoInitEnter();

        string playerName = null;
        // With no name provider set, playerName stays null and the account is created without
        // waiting.
        if (mOnGameInfoInitUpdate != null) {
            while (string.IsNullOrEmpty(playerName)) {
                playerName = mOnGameInfoInitUpdate();
                yield return new WaitForEndOfFrame();
            }
        }

        bool isDone = false;
        
        // Fallback start values, replaced by whatever the server callback returns.
        int startRp = 1;
        int startVp = 10000;
        string rewardCfg = null;
        Action<int, int, int, string> OnDone = delegate(int accId, int startRpCur, int startVpCur, string rewardCfgCur) {
            mAccountId = accId;
            startRp = startRpCur;
            startVp = startVpCur;
            rewardCfg = rewardCfgCur;
            // An empty reward config leaves isDone false, so the wait below keeps looping until a
            // later callback brings a non-empty one.
            if (!IsRewardCfgLoaded(rewardCfg))
                return;
            isDone = true;
        };

        PlayerAccountCreate(playerName, OnDone);

        while (!isDone)
            yield return new WaitForEndOfFrame();

        print("PLAYER NAME INIT:" + playerName + " RP:" + startRp + " VP:" + startVp);

        var gbl = GlobalDataGame.Instance;
        var cfgMgr = CfgMgrFacade.Instance;

        PlayerInfoMineSet(new PlayerInfo(mAccountId, playerName, 0, startRp));

        // The start points are stored locally and also pushed to the server through VictoryPtsSet.
        gbl.victoryPts = startVp;

        VictoryPtsSet(startVp);
        VictoryPtsCollectedDateSet(gbl.dateCollectedResourceVP);
        DefenseLayoutSave(cfgMgr.cfgJsonDefenseLayoutDefault);

        Rewards.Init(rewardCfg);

        isDone = false;

        Action<PlayerGameInfo[]> onOpponentGetDone = delegate(PlayerGameInfo[] opponents) {
            isDone = true;
            gbl.playerInfoOpponents = opponents;
        };

        // Fetches the first opponent list before account creation is treated as finished.
        OpponentListGet(GameDefs.MATCH_MAKE_NUM_OPP, onOpponentGetDone);

        while (!isDone) {
            yield return new WaitForEndOfFrame();
        }
    }

    IEnumerator GameInfoRetrieve() {
        print("GETTIN INFOS");
        GameInfoStatusSet("Retrieving Game Info...");

        bool isDone = false;

        var gbl = GlobalDataGame.Instance;
        var cfgMgr = CfgMgrFacade.Instance;

        // The data is applied only when the reward config is present; otherwise isDone stays false
        // and the wait continues.
        GameInfoGetHandler OnDone = delegate(string jsonLayout, string jsonLayoutDeco, string jsonDeployOff, string jsonDeployDef, string jsonDeployDeco, string jsonUpgrade, int vps, string vpCollectedDate, PlayerGameInfo[] opponents, string rewardCfg, int scanCost) {

            if (!IsRewardCfgLoaded(rewardCfg))
                return;

            cfgMgr.GameInfoInit(jsonLayout, jsonLayoutDeco, jsonDeployOff, jsonDeployDef, jsonDeployDeco, jsonUpgrade, rewardCfg);

            // Read after cfgMgr.GameInfoInit has received the upgrade JSON, so the cap reflects
            // the loaded upgrade state.
            gbl.victoryPtsCap = cfgMgr.MyUpgradeStatCurApply(CfgUpgradeInfo.VOC.AWO_C3, 1000000);

            gbl.GameInfoInit(vps, vpCollectedDate, opponents);


            isDone = true;
        };

        GameInfoInit(OnDone);

        while (!isDone)
            yield return new WaitForEndOfFrame();


        GameInfoStatusSet("Retrieving Game Logs...");

        yield return StartCoroutine(DefenseLogGet());
    }

    /// <summary>
    /// Loads the defense logs, then fetches player info for every opponent named in them so each
    /// log entry can show who attacked.
    /// </summary>
    IEnumerator DefenseLogGet() {

        GlobalDataGame gbl = GlobalDataGame.Instance;

        bool isDone = false;

        DefenseLog[] defLogs = null;
        Action<DefenseLog[]> onDefLogGet = delegate(DefenseLog[] logs) {
            defLogs = logs;
            gbl.defenseLogs = defLogs;

            isDone = true;
        };

        DefenseLogGet(onDefLogGet);

        while (!isDone)
            yield return new WaitForEndOfFrame();

        isDone = false;

        List<int> accIds = new List<int>();
        // Null log slots are skipped, so three slots with one empty yield two ids.
        for (int i = 0; i < defLogs.Length; ++i)
            if (defLogs[i] != null)
                accIds.Add(defLogs[i].opponentAccId);

        // With no opponents to look up, the second request is never made.
        if (accIds.Count == 0)// no opponents
            yield break;

        Action<PlayerGameInfo[]> onOppInfoGet = delegate(PlayerGameInfo[] infos) {
            for (int i = 0; i < infos.Length; ++i)
                gbl.DefenseLogPlayerInfoAssign(infos[i].info);

            isDone = true;
        };

        PlayerInfosGet(accIds.ToArray(), onOppInfoGet);

        while (!isDone)
            yield return new WaitForEndOfFrame();
    }

    protected void OnConnectionError(string msg) {

        GameInfoStatusSet("Connection Error: " + msg);

        if (mOnConnectionError != null)
            mOnConnectionError(msg);
    }

    /// <summary>
    /// Called by subclasses once an opponent's layout data arrives; it hands the data to
    /// CfgMgrFacade and then runs the callback stored by OpponentLayoutInfoGet.
    /// </summary>
    protected void OnOppInfoSetup(string layout, string layoutDeco, string deployOff, string deployDef, string deployDeco, string upgInfo) {

        print("PLAYER LOADED:" + layout);
        CfgMgrFacade.Instance.OppInfoSetup(layout, layoutDeco, deployOff, deployDef, deployDeco, upgInfo);

        if (mOnOppInfoGet != null)
            mOnOppInfoGet();
    }

    /// <summary>
    /// A missing config is reported through the status text rather than thrown.
    /// </summary>
    bool IsRewardCfgLoaded(string cfg) {

        if (string.IsNullOrEmpty(cfg)) {

            GameInfoStatusSet("Error: Game cfg is missing");

            return false;
        }

        return true;
    }

    public void OpponentLayoutInfoGet(int accId, Action OnDoneCb) {

        mOnOppInfoGet = OnDoneCb;


        OnOpponentLayoutInfoGet(accId);
    }

    /// <summary>
    /// Any countdown already running is stopped first, so only one ticks at a time.
    /// </summary>
    public void LogoutCountdownStart(string content, int durationInSecs) {

        if (mLogoutCountdownTask != null)
            StopCoroutine(mLogoutCountdownTask);

        mLogoutCountdownTask = LogoutCountdown(content, durationInSecs);

        StartCoroutine(mLogoutCountdownTask);
    }

    public void OpponentLayoutInfoGetOnlineChk(int accId, Action OnDoneCb) {
        StartCoroutine(OpponentLayoutInfoGetOnlineChkRoutine(accId, OnDoneCb));
    }

    /// <summary>
    /// The layout is requested only when the server reports the opponent offline; otherwise a red
    /// notice is shown and OnDoneCb is never called.
    /// </summary>
    IEnumerator OpponentLayoutInfoGetOnlineChkRoutine(int accId, Action OnDoneCb) {

        bool checkingDone = false;
        bool isOnline = false;

        Action<bool> OnEvalDone = delegate(bool online) {
            isOnline = online;
            checkingDone = true;
        };

        Instance.OpponentIsOnline(accId, OnEvalDone);

        while (!checkingDone) {
            yield return new WaitForEndOfFrame();
        }

        if (!isOnline) {
            OpponentLayoutInfoGet(accId, OnDoneCb);
        }
        else {
            Notifier.Instance.Show(StringDefs.StrGet(STR_DEF.MSG_OPP_ONLINE), Color.red);
        }

    }

    /// <summary>
    /// With duration 3, mOnLogoutCountdown receives 3, 2 and 1 one second apart, and
    /// mOnLogoutCountdownDone fires about 3 seconds after the start.
    /// </summary>
    IEnumerator LogoutCountdown(string content, int duration) {

        while (duration > 0) {

            if (mOnLogoutCountdown != null)
                mOnLogoutCountdown(content, duration);

            --duration;

            yield return new WaitForSeconds(1);
        }

        if (mOnLogoutCountdownDone != null)
            mOnLogoutCountdownDone();
    }

    protected void GameInfoStatusSet(string status) {

        if (mOnGameInfoStatus != null)
            mOnGameInfoStatus(status);
    }

    /// <summary>
    /// voc and lvl are not used; the whole upgrade progress is serialized and saved each time.
    /// </summary>
    private void UpgradeProgressUpdate(CfgUpgradeInfo.VOC voc, int lvl) {

        var cfgMgr = CfgMgrFacade.Instance;
        UpgradeInfoSave(cfgMgr.myCfgGame.cfgUpgradeProgress.JsonSerialize(Formatting.None));
    }

    /// <summary>
    /// Both strings have their 'v' replaced by a space and are compared as System.Version values
    /// component by component, so a server string of v1.5 counts as newer than the game's v1.4,
    /// while v1.4 does not.
    /// </summary>
    public static bool IsVersionOutdated(string strServerVersion) {

        strServerVersion = strServerVersion.Replace('v',' ');
        string strGameVersion = "v1.4".Replace('v', ' ');

        Version gameVersion = new Version(strGameVersion);
        Version serverVersion = new Version(strServerVersion);

        return serverVersion > gameVersion;
    }

    IEnumerator mLogoutCountdownTask;

    static bool mIsShuttingDown = false;
    /// <summary>
    /// Listeners are told first, then the connection is closed, and only then is the flag set that
    /// makes Instance return null.
    /// </summary>
    void OnApplicationQuit() {

        if (mOnShuttingDown != null)
            mOnShuttingDown();

        Disconnect();

        mIsShuttingDown = true;
    }

    protected static NetworkMgr mInstance = null;
    /// <summary>
    /// The first access after start creates a GameObject with a NetworkMgrSfs component; Unity runs
    /// its Awake during AddComponent, so OnAwake has run before the instance is returned.
    /// </summary>
    public static NetworkMgr Instance {
        get {
            if (mIsShuttingDown)
                return null;

            if (mInstance == null) {
                GameObject networkMgrGO = new GameObject("NetworkMgr");
                mInstance = networkMgrGO.AddComponent<NetworkMgrSfs>();
            }

            return mInstance;
        }
    }

    /// <summary>
    /// Callback signature that GameInfoRetrieve passes to GameInfoInit to receive every saved game
    /// value in one call.
    /// </summary>
    public delegate void GameInfoGetHandler(string layout, string layoutDeco, string deployOff, string deployDef, string deployDeco, string upgInfo, int vps, string collectedDate, PlayerGameInfo[] opponents, string rewardCfg, int scanCost);
    public delegate void OppInfoGetHandler(string layout, string layoutDeco, string deployOff, string deployDef, string deployDeco, string upgInfo);
}
