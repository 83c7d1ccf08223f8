using UnityEngine;

/// <summary>
/// A serializable class that stores global game information
/// </summary>
public sealed class GlobalDataGame : MonoBehaviour
{
    /// <summary>
    /// Set in OnApplicationQuit so that Instance returns null instead of creating a new object
    /// during teardown.
    /// </summary>
    private static bool mIsShuttingDown = false;

    /// <summary>
    /// Layer for terrain
    /// </summary>
    [Header("Layers")]
    [SerializeField]
    private LayerMask mLayerTerrain;

    /// <summary>
    /// Layer for sea
    /// </summary>
    [SerializeField]
    private LayerMask mLayerSea;

    //////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Instance
    /// </summary>
    private static GlobalDataGame mInstance = null;
    //////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Data
    /// </summary>
    private PlayerInfo mPlayerInfoMy;

    private PlayerGameInfo[] mPlayerOpponents;

    /// <summary>
    /// Currenly selected opponent (used in atk mode)
    /// </summary>
    private PlayerGameInfo mPlayerInfoOpponentCur;

    private PlayerInfo[] mPlayerInfoFriends;

    /// <summary>
    /// Maps each friend's player info to a string, keyed by the PlayerInfo value itself.
    /// </summary>
    private System.Collections.Generic.Dictionary<PlayerInfo, string> mPlayerInfoSocialFriendMap;

    private DefenseLog[] mDefenseLogs;
    //////////////////////////////////////////////////////////////////////////
    ///Player State
    /// 
    private bool mIsVisiting;
    private bool mIsRevenge;

    /// <summary>
    /// Handy cache for storing the date in UTC (displayed on MainMenu) for vp reference on Vpt update
    /// </summary>
    private string mDateCollectedResourceVP = string.Empty;
    //////////////////////////////////////////////////////////////////////////

    private int mVictoryPts;
    private int mVpCap = GameDefs.VP_CAP_DEFAULT;
    //////////////////////////////////////////////////////////////////////////

    //////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// GETTERS
    /// </summary>
    public static GlobalDataGame Instance
    {
        get
        {
            //this is to prevent instantiating a GlobalDataGame as a result of referencing it
            //in one of the termination callbacks
            if (GlobalDataGame.mIsShuttingDown == true)
                return null;

            if (mInstance == null)
            {
                // Created lazily from a Resources prefab the first time Instance is read; the
                // prefab must carry a GlobalDataGame component, or mInstance ends up null and Init
                // throws.
                GameObject go = (GameObject)Instantiate(Resources.Load("Game/Prefabs/Misc/GlobalData"));
                DontDestroyOnLoad(go);

                mInstance = go.GetComponent<GlobalDataGame>();
                mInstance.Init();
            }

            return mInstance;
        }
    }

    public LayerMask layerLand
    {
        get { return mLayerTerrain; }
    }

    public LayerMask layerSea
    {
        get { return mLayerSea; }
    }

    public PlayerInfo playerInfoMine
    {
        get { return mPlayerInfoMy; }
    }

    public PlayerGameInfo playerGameInfoMine
    {
        // Builds a new value every time it is read, so changing the result does not write back
        // into this object.
        get { return new PlayerGameInfo(mPlayerInfoMy, mVictoryPts); }
    }

    public PlayerGameInfo[] playerInfoOpponents
    {
        get { return mPlayerOpponents; }
        set { mPlayerOpponents = value; }
    }

    public PlayerGameInfo playerInfoOpponentCur
    {
        get { return mPlayerInfoOpponentCur; }
        set { mPlayerInfoOpponentCur = value; }
    }

    public PlayerInfo[] playerInfoFriends
    {
        get { return mPlayerInfoFriends; }
        set { mPlayerInfoFriends = value; }
    }
    public System.Collections.Generic.Dictionary<PlayerInfo, string> playerInfoSocialFriendMap
    {
        get { return mPlayerInfoSocialFriendMap; }
        set { mPlayerInfoSocialFriendMap = value; }
    }

    /// <summary>
    /// Temp placeholder for getting/setting mission progress from/to player prefs
    /// </summary>
    public int missionProgress
    {
        // Returns 0 when nothing has been saved yet.
        get { return PlayerPrefs.GetInt(GameDefs.PREFS_MISSION_PROG); }
        set 
        {
            int storedVar = PlayerPrefs.GetInt(GameDefs.PREFS_MISSION_PROG);
            // The stored progress only ever increases; writing a lower value is ignored.
            if (value > storedVar)
                PlayerPrefs.SetInt(GameDefs.PREFS_MISSION_PROG, value);
        }
    }

    public DefenseLog[] defenseLogs
    {
        get { return mDefenseLogs; }
        set { mDefenseLogs = value; }
    }

    public bool isVisiting
    {
        get { return mIsVisiting; }
        set { mIsVisiting = value; }
    }
    public bool isRevenge
    {
        get { return mIsRevenge; }
        set { mIsRevenge = value; }
    }

    /// <summary>
    /// Temp placeholder for sotrage of TutorialCompletion status
    /// </summary>
    public bool isTutorialCompleted
    {
        get { return PlayerPrefs.GetInt(GameDefs.PREFS_COMPLETED_TUT) == 1 ? true : false; }
        set { PlayerPrefs.SetInt(GameDefs.PREFS_COMPLETED_TUT, (value == true ? 1 : 0)); }
    }

    /// <summary>
    /// Checks whether the player has been promoted to the current rank or not
    /// </summary>
    public bool isPlayerRankPromoted
    {
        get { return PlayerPrefs.GetInt(GameDefs.PREFS_RANK_PROMOTED) == 1 ? true : false; }
        set { PlayerPrefs.SetInt(GameDefs.PREFS_RANK_PROMOTED, (value == true ? 1 : 0)); }
    }

    /// <summary>
    /// Storage of player's VP
    /// </summary>
    public int victoryPts
    {
        get { return mVictoryPts; }
        // Every write goes through this clamp to the range 0..mVpCap, so overspending lands on 0
        // rather than going negative.
        set { mVictoryPts = Mathf.Clamp(value, 0, mVpCap); }
    }

    /// <summary>
    /// Storage of player's VP cap
    /// </summary>
    public int victoryPtsCap
    {
        get { return mVpCap; }
        // Lowering the cap does not re-clamp points already stored; the new cap applies only on
        // the next write to victoryPts.
        set { mVpCap = value; }
    }

    /// <summary>
    /// Date of VP calculation
    /// </summary>
    public string dateCollectedResourceVP
    {
        get { return mDateCollectedResourceVP; }
        set { mDateCollectedResourceVP = value; }
    }
    //////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// VP Update event, given the current VP
    /// </summary>
    public event System.Action<int> mOnVptUpdate;


    /// <summary>
    /// REP Update event, given the current REP value
    /// </summary>
    public event System.Action<int> mOnRepUpdate;


    /// <summary>
    /// EXP Update event, given the current EXP value
    /// </summary>
    public event System.Action<int> mOnExpUpdate;


    /// <summary>
    /// EXP Level up event, given the level after the level up and whether the rank was promoted
    /// </summary>
    public event System.Action<int, bool> mOnExpLevelUp;


    /// <summary>
    /// Insufficient VP notification event
    /// </summary>
    public event System.Action mOnInsufficientVpNotify;
    //////////////////////////////////////////////////////////////////////////

    /// <summary>
    /// Application Quit callback
    /// </summary>
    void OnApplicationQuit()
    {
        GlobalDataGame.mIsShuttingDown = true;
    }

    /// <summary>
    /// Initializes this instance.
    /// </summary>
    void Init()
    {
        DataDefaultInit();
    }

    /// <summary>
    /// Initializes the game info with the given values.
    /// </summary>
    public void GameInfoInit(int vps, string vpCollectedDate, PlayerGameInfo[] opponents)
    {
        print("GAME INFO INIT VPS:" + vps + " DATE:" + vpCollectedDate);
        for (int i = 0; i < opponents.Length; i++)
        {
            // Cleared opponent slots hold the default value; see OpponentRemove.
            if (opponents[i] != default(PlayerGameInfo))
                print("OPP " + i + " :" + opponents[i].info.name);
            else
                print("OPP " + i + " : Empty");
        }
        // The opponents array is stored as given, not copied, so later changes by the caller show
        // through here.
        mPlayerOpponents           = opponents;
        // Goes through the property so the value is clamped to the cap.
        victoryPts                  = vps;

        if (string.IsNullOrEmpty(vpCollectedDate) == false)
        {
            mDateCollectedResourceVP   = vpCollectedDate;
        }
        else
        {
            // When no date is supplied, collection time restarts from now.
            mDateCollectedResourceVP = DateTimeElapsed.DateUtcNowGet();
        }
    }

    /// <summary>
    /// Resets all data to default values.
    /// </summary>
    public void DataDefaultInit()
    {
        mPlayerInfoMy              = PlayerInfo.defaultInfo;
        mPlayerOpponents           = null;
        victoryPts                  = GameDefs.VP_START_DEFAULT;
        mDateCollectedResourceVP   = DateTimeElapsed.DateUtcNowGet();
    }

    /// <summary>
    /// Setup Player Info
    /// </summary>
    /// <param name="playerInfo">The logged in player info.</param>
    public void MyPlayerInfoInit(PlayerInfo playerInfo)
    {
        mPlayerInfoMy = playerInfo;
    }

    /// <summary>
    /// Updates the victory points.
    /// </summary>
    /// <param name="vpTpUpd">Vpt upd value.</param>
    public void MyVptUpdate(int vpTpUpd)
    {
        victoryPts += vpTpUpd;

        if (mOnVptUpdate != null)
        {
            mOnVptUpdate(mVictoryPts);
        }
    }

    /// <summary>
    /// Spends the victory points
    /// </summary>
    /// <param name="vptSpend">Vpt spend.</param>
    /// <param name="apply">If it applies spending</param>
    /// <returns>False if spending cannot be supported</returns>
    public bool MyVptSpend(int vptSpend, bool apply = true)
    {

        // Only checks the balance; when apply is false, nothing is spent and the check can be used
        // as a dry run. A shortfall raises the insufficient-VP event even in a dry run.
        if (mVictoryPts < vptSpend)
        {
            if (mOnInsufficientVpNotify != null)
            {
                mOnInsufficientVpNotify();
            }

            return false;
        }
        if (apply == true)
        {
            // The change is clamped through victoryPts, and the VP update event fires with the new
            // total.
            MyVptUpdate(-vptSpend);
        }

        return true;
    }
    /// <summary>
    /// Updates the experience (EXP) of the logged in player
    /// </summary>
    /// <param name="expUpd">Exp upd.</param>
    public void MyExpUpdate(int expUpd)
    {
        bool isLevelUp              = false;
        bool rankPromotedFlag       = false;

        mPlayerInfoMy.ExpUpdate(expUpd, out isLevelUp, out rankPromotedFlag);

        //check level up
        if (isLevelUp && mOnExpLevelUp != null)
        {
            // Level-up listeners run before the EXP update listeners, so a listener on the EXP
            // update already sees the new level.
            mOnExpLevelUp(mPlayerInfoMy.level, rankPromotedFlag);
        }

        //update
        if (mOnExpUpdate != null)
        {
            mOnExpUpdate(mPlayerInfoMy.expCur);
        }

        if (rankPromotedFlag == true)
        {
            // This flag is only ever set here, never cleared; clearing it is left to whoever
            // writes isPlayerRankPromoted.
            isPlayerRankPromoted = true;
        }

    }

    /// <summary>
    /// Updates the reputation (REP) of the logged in player
    /// </summary>
    /// <param name="repUpd">Rep upd.</param>
    public void MyRepUpdate(int repUpd)
    {
        print("REP UPDATE:" + repUpd);
        mPlayerInfoMy.RepUpdate(repUpd);

        if (mOnRepUpdate != null)
        {
            mOnRepUpdate(mPlayerInfoMy.rep);
        }
    }

    /// <summary>
    /// Remove the reference to the current opponent player info
    /// if they are wiped out to prevent assigning defeated information to mission progress
    /// </summary>
    /// <param name="oppInfo"></param>
    public void OpponentRemove(PlayerGameInfo oppInfo)
    {
        if (mPlayerOpponents == null)
            return;

        for (int i = 0; i < mPlayerOpponents.Length; ++i)
        {
            if (mPlayerOpponents[i] == oppInfo)
            {
                // The slot is cleared rather than removed, so the array keeps its length and the
                // other opponents keep their indices; only the first match is cleared.
                mPlayerOpponents[i] = default(PlayerGameInfo);
                break;
            }
        }
    }

    /// <summary>
    /// On Receiving friend's player profile, assigns the profile to defense logs to be used
    /// on defense log lists
    /// </summary>
    /// <param name="info"></param>
    public void DefenseLogPlayerInfoAssign(PlayerInfo info)
    {
        // Throws if defense logs have not been assigned yet. Every log from the same opponent
        // account receives the profile.
        for (int i = 0; i < mDefenseLogs.Length; ++i)
        {
            if (mDefenseLogs[i] == null)
                continue;

            if (mDefenseLogs[i].opponentAccId == info.accountId)
            {
                mDefenseLogs[i].playerInfo = info;
                print("ASSIGNED:" + info.name);
            }
        }
    }

    /// <summary>
    /// (Astar Pathfinding) Return the graph index for the given surface, -1 for undefined
    /// </summary>
    /// <param name="unitTag"></param>
    public int AstarGraphIdxGet(string unitTag)
    {
        if (unitTag == GameDefs.TAG_UNIT_AIR)
            return -1;

        else if (unitTag == GameDefs.TAG_UNIT_LAND || unitTag == GameDefs.TAG_UNIT_LAND_INFANTRY)
            return 0;

        else if (unitTag == GameDefs.TAG_UNIT_SEA)
            return 1;

        // Air units and unknown tags both give -1, so callers cannot tell them apart by this
        // value.
        return -1;
    }

    /// <summary>
    /// (Astar pathfinding) Return the graph mask for the given surface
    /// </summary>
    /// <param name="unitTag"></param>
    /// <returns></returns>
    public int AstarGraphMaskGet(string unitTag)
    {
        if (unitTag == GameDefs.TAG_UNIT_AIR)
            return -1;

        // GLOBAL:PATHFIND:GRAPH:MASK
        // FOR NAVGRAPH, THIS MASK IS DEFINED AS GRAPH INDEX (0, 1, 2, etc.)

        return 1 << AstarGraphIdxGet(unitTag);
    }

    /// <summary>
    /// Gets the layers of the surface on which the given unit can be deployed
    /// </summary>
    /// <param name="unitTag"></param>
    /// <returns></returns>
    public LayerMask SurfaceLayerMaskGet(string unitTag)
    {
        if (unitTag == GameDefs.TAG_UNIT_AIR)
            return mLayerTerrain | mLayerSea;

        else if (unitTag == GameDefs.TAG_UNIT_LAND || unitTag == GameDefs.TAG_UNIT_LAND_INFANTRY)
            return mLayerTerrain;

        else if (unitTag == GameDefs.TAG_UNIT_SEA)
            return mLayerSea;

        else
        {
            //shouldn't happen; something is wrong
            return 0;
        }
    }

    /// <summary>
    /// Gets the category of the unit (land or air), mainly used for UIUnitButton for selecting layer mask for
    /// its camera behavior
    /// </summary>
    /// <param name="unitTag"></param>
    /// <returns></returns>
    public static UNIT_CATEGORY UnitCategoryGet(string unitTag)
    {
        // GLOBAL:UNIT:TAG
        // NOTE THIS IS USED TO DETERMINE SPECIFIC UNIT
        //		SURFACE THE UNIT IS PLACED ON TOP OF

        if (unitTag == GameDefs.TAG_UNIT_LAND)
            return UNIT_CATEGORY.LAND;

        else if (unitTag == GameDefs.TAG_UNIT_LAND_INFANTRY)
            return UNIT_CATEGORY.LAND;
        else if (unitTag == GameDefs.TAG_UNIT_AIR)
            return UNIT_CATEGORY.AIR;

        else if (unitTag == GameDefs.TAG_STRUCTURE)
            return UNIT_CATEGORY.LAND;

        else if (unitTag == GameDefs.TAG_GBAD)
            return UNIT_CATEGORY.LAND;

        else
            return UNIT_CATEGORY.NONE;
    }

    /// <summary>
    /// Gets the name of the sprite for icon display
    /// </summary>
    /// <param name="unit"></param>
    /// <returns></returns>
    public static string SpriteAvatarNameGet(UNITS unit)
    {
        // Units not listed here give an empty name.
        switch (unit)
        {
            case UNITS.AIR_APACHE:
                return "thumb_ah65d";

            case UNITS.AIR_F15:
                return "thumb_f15sg";

            case UNITS.AIR_F16:
                return "thumb_f16d";

            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Gets the name of the sprite for icon display
    /// </summary>
    public static string SpriteAvatarNameGet(STRUCTURES unit)
    {
        switch (unit)
        {
            case STRUCTURES.GBAD_IHAWK:
                return "thumb_ihawk";

            case STRUCTURES.GBAD_IGLA:
                return "thumb_igla";

            case STRUCTURES.GBAD_SPYDER:
                return "thumb_spyder";

            default:
                return string.Empty;
        }
    }
    //////////////////////////////////////////////////////////////////////////
}
