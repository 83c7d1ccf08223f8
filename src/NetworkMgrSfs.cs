/*
 * Connects this client to a SmartFox server through the Sfs2X library and carries every game
 * request as a server extension command. Connect builds a new client. Its events then run in a
 * fixed order: the CONNECTION event starts encryption, a successful CRYPTO_INIT event calls Login,
 * and LOGIN reads the account and starts the keep-alive beacon. Each request method sends a short
 * command string with a payload built by an ExtWrapper Wrap call. OnExtensionResponse matches the
 * same string in the reply and hands the payload to that wrapper's UnWrap. Events only reach the
 * listeners when Update calls ProcessEvents, so the component must be active for anything to
 * complete.
 */
using UnityEngine;
using Sfs2X;
using Sfs2X.Util;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Core;


public class NetworkMgrSfs : NetworkMgr
{
    /// <summary>
    /// The one live client. It is null before Connect and after Disconnect. Every request method
    /// uses it without a null check, so any request made outside that window throws a
    /// NullReferenceException.
    /// </summary>
    SmartFox mSfs = null;

    protected override void OnAwake()
    {
    }

    public override void Connect(string signInId)
    {
        // SfsInit runs first so that an earlier client is disconnected and its listeners are
        // removed before the new one is built. The sign-in id is stored because Login reads it
        // later, from OnCryptoInit.
        SfsInit();
        mSignInId = signInId;

        ConfigData cfg = new ConfigData();
        cfg.Host = "live.game-server.example";
        cfg.Port = 465;
        cfg.HttpPort = 8282;
        cfg.HttpsPort = 8444;
        cfg.Zone = "OneForce";
        // Connecting is asynchronous. The result arrives as a CONNECTION event, handled by
        // OnConnection on a later frame's ProcessEvents call.
        mSfs.Connect(cfg);

        print("SIGN IN:" + mSignInId);
        GameInfoStatusSet("Connecting...");
    }

    public override void Disconnect()
    {
        // A second call, or a call before Connect, does nothing. Listeners are removed and the
        // field is cleared so that Update stops polling.
        if (mSfs == null) { return; }
        mSfs.Disconnect();
        mSfs.RemoveAllEventListeners();
        mSfs = null;
    }

    public override void Login()
    {
        // Uses the sign-in id as the user name, with an empty password and the same zone name set
        // in Connect.
        mSfs.Send(new LoginRequest(mSignInId, "", "OneForce"));
        GameInfoStatusSet("Logging in...");
    }

    #region Player

    protected override void PlayerAccountCreate(string playerName, System.Action<int, int, int, string> OnDoneCb)
    {
        // Each command string sent here has a matching case in OnExtensionResponse, and that case
        // routes the reply to the same wrapper's UnWrap.
        mSfs.Send(new ExtensionRequest("MACC", ExtWrapper.AccountCreate.Wrap(mSignInId, playerName, OnDoneCb)));
    }

    #endregion

    #region Leaderboard

    public override void LeaderboardGet(System.Action<PlayerInfo[]> OnDoneCb)
    {
        mSfs.Send(new ExtensionRequest("LBG", ExtWrapper.LeaderboardGet.Wrap(OnDoneCb)));
    }

    public override void LeaderboardFriendsGet(string[] socialIds, System.Action<PlayerInfo[], string[]> OnDoneCb)
    {
        mSfs.Send(new ExtensionRequest("MFLG", ExtWrapper.LeaderboardFriendsGet.Wrap(socialIds, OnDoneCb)));
    }

    public override void PlayerInfosGet(int[] accIds, System.Action<PlayerGameInfo[]> OnDoneCb)
    {
        // Uses the same command and wrapper as OpponentListGetDebug, so replies to both go through
        // the single OGD case.
        mSfs.Send(new ExtensionRequest("OGD", ExtWrapper.OpponentGetDebug.Wrap(accIds, OnDoneCb)));
    }

    #endregion

    #region Player

    public override void GameInfoInit(GameInfoGetHandler OnLoadCb)
    {
        mSfs.Send(new ExtensionRequest("MGIG", ExtWrapper.GameInfoGet.Wrap(OnLoadCb)));
    }

    public override void DefenseLayoutSave(string json)
    {
        mSfs.Send(new ExtensionRequest("MLS", ExtWrapper.DefenseLayoutSave.Wrap(json)));
    }

    public override void DecoLayoutSave(string json)
    {
        // Sends its own command string but builds the payload with the DefenseLayoutSave wrapper.
        // The response switch groups MLS and MDLS into that wrapper's UnWrap.
        mSfs.Send(new ExtensionRequest("MDLS", ExtWrapper.DefenseLayoutSave.Wrap(json)));
    }

    public override void UpgradeInfoSave(string json)
    {
        mSfs.Send(new ExtensionRequest("MUIS", ExtWrapper.UpgradeInfoSet.Wrap(json)));
    }

    public override void UnitDeployInfoSetAtk(string json)
    {
        // The attack, defense and deco deploy setters all use UnitDeployInfoSet and differ only by
        // command string. Their replies share one case.
        mSfs.Send(new ExtensionRequest("MDISO", ExtWrapper.UnitDeployInfoSet.Wrap(json)));
    }

    public override void UnitDeployInfoSetDef(string json)
    {
        mSfs.Send(new ExtensionRequest("MDISF", ExtWrapper.UnitDeployInfoSet.Wrap(json)));
    }

    public override void DecoDeployInfoSet(string json)
    {
        mSfs.Send(new ExtensionRequest("MDECOISF", ExtWrapper.UnitDeployInfoSet.Wrap(json)));
    }

    public override void VictoryPtsSet(int vp)
    {
        mSfs.Send(new ExtensionRequest("MVPS", ExtWrapper.VictoryPtsSet.Wrap(vp)));
    }

    public override void ReputationPtsSet(int rep)
    {
        mSfs.Send(new ExtensionRequest("MREPS", ExtWrapper.ReputationPtsSet.Wrap(rep)));
    }

    public override void ExperiencePtsSet(int exp)
    {
        mSfs.Send(new ExtensionRequest("MEXPS", ExtWrapper.ExperiencePtsSet.Wrap(exp)));
    }

    public override void VictoryPtsCollectedDateSet(string date)
    {
        mSfs.Send(new ExtensionRequest("MVPCDS", ExtWrapper.VictoryPtsCollectedDateSet.Wrap(date)));
    }

    public override void ShieldReset()
    {
        mSfs.Send(new ExtensionRequest("MSR", ExtWrapper.ShieldReset.Wrap()));
    }

    #endregion

    #region Defense Log

    public override void DefenseLogGet(System.Action<DefenseLog[]> onDoneCb)
    {
        mSfs.Send(new ExtensionRequest("MDLG", ExtWrapper.DefenseLogGet.Wrap(onDoneCb)));
    }

    public override void DefenseLogUpdate(int slotIdx, string jsonLog)
    {
        mSfs.Send(new ExtensionRequest("MDLU", ExtWrapper.DefenseLogUpdate.Wrap(slotIdx, jsonLog)));
    }

    public override void DefenseLogClear()
    {
        mSfs.Send(new ExtensionRequest("MDLC", ExtWrapper.DefenseLogClear.Wrap()));
    }

    #endregion

    #region Opponent

    public override void OnOpponentLayoutInfoGet(int accId)
    {
        // The reply goes to OnOppInfoSetup, a method not defined here, rather than to a callback
        // supplied by the caller.
        mSfs.Send(new ExtensionRequest("OLIG", ExtWrapper.OpponentLayoutInfoGet.Wrap(accId, OnOppInfoSetup)));
    }

    public override void OpponentListGet(int numOpp, System.Action<PlayerGameInfo[]> OnDoneCb)
    {
        mSfs.Send(new ExtensionRequest("OG", ExtWrapper.OpponentGet.Wrap(numOpp, OnDoneCb)));
    }

    public override void OpponentListGetDebug(int[] accIds, System.Action<PlayerGameInfo[]> OnDoneCb)
    {
        mSfs.Send(new ExtensionRequest("OGD", ExtWrapper.OpponentGetDebug.Wrap(accIds, OnDoneCb)));
    }

    public override void OpponentIsOnline(int oppAccountId, System.Action<bool> OnDoneCb)
    {
        mSfs.Send(new ExtensionRequest("OIO", ExtWrapper.OpponentIsOnline.Wrap(oppAccountId, OnDoneCb)));
    }

    public override void OpponentVictoryReputationUpdate(int accId, int vpUpdate, int rpUpdate, int xpUpdate, int vpCap)
    {
        mSfs.Send(new ExtensionRequest("OVRPU", ExtWrapper.OpponentVpRepUpdate.Wrap(accId, vpUpdate, rpUpdate, xpUpdate, vpCap)));
    }

    public override void OpponentDefenseLogUpdate(int accId, string jsonLog)
    {
        mSfs.Send(new ExtensionRequest("ODLU", ExtWrapper.OpponentDefenseLogUpdate.Wrap(accId, jsonLog)));
    }

    #endregion

    #region Bonus

    public override void IsBonusAvailable(System.Action<bool, bool> OnDoneCb)
    {
        mSfs.Send(new ExtensionRequest("BIA", ExtWrapper.IsBonusAvailable.Wrap(OnDoneCb)));
    }

    public override void BonusCollectedSetPoster()
    {
        mSfs.Send(new ExtensionRequest("BCPS", ExtWrapper.BonusCollectedSetPoster.Wrap()));
    }

    public override void BonusCollectedSetTVC()
    {
        mSfs.Send(new ExtensionRequest("BCTVCS", ExtWrapper.BonusCollectedSetTVC.Wrap()));
    }

    #endregion  

    /// <summary>
    /// Unity calls this once per frame. ProcessEvents dispatches the queued Sfs2X events, so every
    /// listener registered in SfsInit runs from here, on the main thread.
    /// </summary>
    void Update()
    {
        if (mSfs != null)
            mSfs.ProcessEvents();
    }

    /// <summary>
    /// Builds a fresh client and registers all the event listeners. An existing client is shut down
    /// first, so its events no longer reach these handlers.
    /// </summary>
    void SfsInit()
    {
        if (mSfs != null)
        {          
            mSfs.Disconnect();
            mSfs.RemoveAllEventListeners();
        }
        mSfs = new SmartFox();

        mSfs.AddEventListener(SFSEvent.CONNECTION, OnConnection);
        mSfs.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
        mSfs.AddEventListener(SFSEvent.CONNECTION_RESUME, OnConnectionResume);
        mSfs.AddEventListener(SFSEvent.CRYPTO_INIT, OnCryptoInit);
        mSfs.AddEventListener(SFSEvent.LOGIN, OnLogin);
        mSfs.AddEventListener(SFSEvent.LOGIN_ERROR, OnLoginError);
        mSfs.AddEventListener(SFSEvent.LOGOUT, OnSfsLogout);
        mSfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
        mSfs.AddEventListener(SFSEvent.ADMIN_MESSAGE, OnAdminMsg);

        print("INI");
    }

    /// <summary>
    /// Called by name through InvokeRepeating after login. It sends an empty object, and KAB has no
    /// case in OnExtensionResponse, so any reply with that command is ignored.
    /// </summary>
    void KeepAliveBeaconSend()
    {
        if (mSfs != null)
            mSfs.Send(new ExtensionRequest("KAB", new Sfs2X.Entities.Data.SFSObject()));
    }

    #region Sfs Events   

    void OnConnection(BaseEvent evt)
    {
        bool success = (bool)evt.Params["success"];
        Debug.Log("On Connection callback got: " + success);

        if (success)
        {
            // InitCrypto runs as a coroutine. Its outcome comes back as the CRYPTO_INIT event
            // handled in OnCryptoInit.
            StartCoroutine(mSfs.InitCrypto());
        }
        else
        {
            string error = (string)evt.Params["errorMessage"];
            Debug.LogWarning("CONNECTION ERROR:" + error);
            OnConnectionError("Failed to connect.");
        }
    }

    void OnConnectionLost(BaseEvent evt)
    {
        string reason = (string)evt.Params["errorMessage"];
        Debug.Log("CONN LOST:" + reason);
        // Calls the parameterless OnConnectionLost overload, which is not defined here. The event
        // overload only logs the reason.
        OnConnectionLost();
    }

    void OnConnectionResume(BaseEvent evt)
    {
        print("RESUMEE");

    }

    void OnCryptoInit(BaseEvent evt)
    {
        bool success = (bool)evt.Params["success"];
        if (success)
        {
            // Login is reached only through this path once encryption is ready.
            Login();
        }
        else
        {
            string error = (string)evt.Params["errorMessage"];
            Debug.Log("Encryption initialization failed: " + error);
            OnConnectionError("Encryption initialization failed.");
        }
    }

    void OnLogin(BaseEvent evt)
    {
        SFSObject dataObj = (SFSObject)evt.Params["data"];
        SFSUser user = (SFSUser)evt.Params["user"];
        string status = dataObj.GetUtfString("serverStatus");
        Debug.Log("SERVER STATUS:" + status);

        // A serverStatus of exactly "1" is treated as a refusal. Any other value, including a
        // missing one, continues the login.
        if (status != "1")
        {
            string name = "Offline";
            int rep = 0;
            int exp = 0;

            // If reading any field throws, the exception is only logged. Login still proceeds with
            // whatever value mAccountId holds at that point.
            try
            {
                mAccountId = dataObj.GetInt("accId");

                //Account id of -1 means player doesnt have an account yet
                if (mAccountId != ACC_ID_NONE)
                {
                    name = dataObj.GetUtfString("playerName");
                    exp = dataObj.GetInt("exp");
                    rep = dataObj.GetInt("rep");

                    // The player's own info is set only when an account exists. A new player with
                    // ACC_ID_NONE goes on without it.
                    PlayerInfoMineSet(new PlayerInfo(mAccountId, name, exp, rep));
                }
            }
            catch (System.Exception ex)
            {
                print(ex.Message);
                Debug.LogWarning("SFS LOGIN ERROR");
            }
            Debug.Log("Login Successful - User name --> " + user.Name + " ACC_ID:" + mAccountId);

            // Starts the beacon at once and repeats it every 10 seconds. The string must match the
            // method name exactly.
            InvokeRepeating("KeepAliveBeaconSend", 0, 10);

            OnLogin(true, status);

            // Reports success before RetrieveInfoFromServer starts as a coroutine, which is not
            // defined here.
            StartCoroutine(RetrieveInfoFromServer());
        }
        else
        {
            OnLogin(false, status);
        }
    }

    void OnLoginError(BaseEvent evt)
    {
        string error = (string)evt.Params["errorMessage"];
        // Called through base because this class's own OnLoginError takes a BaseEvent, so the
        // string overload must be named explicitly.
        base.OnLoginError(error);
        Debug.Log(error);
    }

    void OnSfsLogout(BaseEvent evt)
    {
        Debug.Log("Logged out!");
        // The flag is set before the notification, so the handler already sees it as true.
        mLoggedOutExistingUser = true;
        OnLogOutExistingUser();      
    }

    void OnAdminMsg(BaseEvent evt)
    {
        string msg = (string)evt.Params["message"];
        Debug.Log("Admin MSG:" + msg);

        // The expected form is type;info;seconds. For "1;text;300" the countdown is 300. For
        // "1;text" reading tokens[2] throws, and the catch sets 600. A non-numeric third token
        // makes TryParse give 0 without an exception, so the countdown is 0. Messages with fewer
        // than two tokens, and any type other than "1", are ignored.
        string[] tokens = msg.Split(new char[] { ';' });

        if (tokens.Length >= 2)
        {
            string msgType = tokens[0];
            string msgInfo = tokens[1];
            switch (msgType)
            {
                case "1": //Server Maintenance
                    int countdownSec;
                    try
                    {
                        int.TryParse(tokens[2], out countdownSec);
                    }
                    catch (System.Exception ex)
                    {
                        Debug.Log("MAINTENANCE STATUS EXCEPTION:" + ex.Message);
                        countdownSec = 600;
                    }
                    LogoutCountdownStart(msgInfo, countdownSec);                   
                break;
            }
        }
    }

    void OnExtensionResponse(BaseEvent evt)
    {
        string cmd = (string)evt.Params["cmd"];
        SFSObject data = (SFSObject)evt.Params["params"];

        Debug.Log("Extension Responce ---> " + cmd);

        // Each case mirrors a command sent above. An unknown command string falls through with no
        // action.
        switch (cmd)
        {
            //account create
            case "MACC": ExtWrapper.AccountCreate.UnWrap(data); break;

            //game info            
            case "MGIG": ExtWrapper.GameInfoGet.UnWrap(data); break;

            //atk + deco layout save
            case "MLS":
            // MLS and MDLS share one UnWrap, matching the shared wrapper used when sending.
            case "MDLS":
                ExtWrapper.DefenseLayoutSave.UnWrap(data); break;

            //upgrade info            
            case "MUIS": ExtWrapper.UpgradeInfoSet.UnWrap(data); break;


            //unit deploy info
            case "MDISO":
            // All three deploy commands are unwrapped by the same wrapper as the one used to send
            // them.
            case "MDISF":
            case "MDECOISF":
                ExtWrapper.UnitDeployInfoSet.UnWrap(data); break;

            //victory pts
            case "MVPS": ExtWrapper.VictoryPtsSet.UnWrap(data); break;

            //experience pts            
            case "MEXPS": ExtWrapper.ExperiencePtsSet.UnWrap(data); break;

            //reputation pts            
            case "MREPS": ExtWrapper.ReputationPtsSet.UnWrap(data); break;

            //victory pt collected                 
            case "MVPCDS": ExtWrapper.VictoryPtsCollectedDateSet.UnWrap(data); break;

            case "MSR": ExtWrapper.ShieldReset.UnWrap(data); break;

            //defense log get            
            case "MDLG":
                ExtWrapper.DefenseLogGet.UnWrap(data);
                break;

            //defense log update
            case "MDLU":
                ExtWrapper.DefenseLogUpdate.UnWrap(data);
                break;

            //defense log clear
            case "MDLC":
                ExtWrapper.DefenseLogClear.UnWrap(data);
                break;

            //opponent get
            case "OG":
                ExtWrapper.OpponentGet.UnWrap(data);
                break;

            //opponent get debug
            case "OGD":
                // This case also receives replies to PlayerInfosGet, which sends the same command.
                ExtWrapper.OpponentGetDebug.UnWrap(data);
                break;

            //opponent layout get
            case "OLIG":
                // This UnWrap was built with OnOppInfoSetup as its callback in
                // OnOpponentLayoutInfoGet.
                ExtWrapper.OpponentLayoutInfoGet.UnWrap(data);
                break;


            //opponent victory pts, reputation update
            case "OVRPU":
                ExtWrapper.OpponentVpRepUpdate.UnWrap(data);
                break;

            // Carries the online status requested by OpponentIsOnline.
            case "OIO":
                ExtWrapper.OpponentIsOnline.UnWrap(data);
                break;

            //opp defense log update    
            case "ODLU":
                ExtWrapper.OpponentDefenseLogUpdate.UnWrap(data);
                break;

            //leaderboard
            case "LBG":
                ExtWrapper.LeaderboardGet.UnWrap(data);
                break;

            // Carries the friends leaderboard reply requested by LeaderboardFriendsGet.
            case "MFLG":
                ExtWrapper.LeaderboardFriendsGet.UnWrap(data);
                break;

            //bonus
            case "BIA":
                ExtWrapper.IsBonusAvailable.UnWrap(data); break;
            // The poster and TVC bonus commands each have their own wrapper and case.
            case "BCPS":
                ExtWrapper.BonusCollectedSetPoster.UnWrap(data); break;
            case "BCTVCS":
                ExtWrapper.BonusCollectedSetTVC.UnWrap(data); break;
        }

    }

    #endregion
}
