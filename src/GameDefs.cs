using UnityEngine;

/// <summary>
/// A static class that includes all common game definitions
/// </summary>
static class GameDefs
{
    //////////////////////////////////////////////////////////////////////////
    // NETWORK DEFINITIONS
    //////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Server IP address
    /// </summary>
    public const string     SERVER_IP = "game-server.example";

    /// <summary>
    /// Server TCP port
    /// </summary>
    public const int        SERVER_TCP_PORT = 465;

    /// <summary>
    /// HTTP Server port
    /// </summary>
    public const int        SERVER_HTTP_PORT = 8282;

    /// <summary>
    /// HTTPs Server port
    /// </summary>
    public const int        SERVER_HTTPS_PORT = 8444;

    /// <summary>
    /// Game socket connection zone
    /// </summary>
    public const string     SERVER_ZONE = "OneForce";

    /// <summary>
    /// Server status - Live
    /// </summary>
    public const string     SERVER_STATUS_LIVE = "0";

    /// <summary>
    /// Server status - Maintenance
    /// </summary>
    public const string     SERVER_STATUS_MAINTENANCE = "1";
    /// <summary>
    /// Server status - Build outdated
    /// </summary>
    public const string     SERVER_STATUS_BUILD_VER_OUTDATED = "99";

    //////////////////////////////////////////////////////////////////////////
    // BUILD CODES
    //////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Installer store
    /// </summary>
    public const string     DOWNLOAD_STORE = "Google Play Store"; 

    /// <summary>
    /// Build version
    /// </summary>
    public const string     BUILD_VER = "v1.4";

    //////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Tags
    /// </summary>
    public const string TAG_UNIT_AIR        = "UNIT_AIR";
    /// <summary>
    /// These strings must match the tag names set on the Unity objects; GlobalDataGame compares
    /// unit tags against these exact values.
    /// </summary>
    public const string TAG_UNIT_SEA        = "UNIT_SEA";
    public const string TAG_UNIT_LAND       = "UNIT_LAND";
    public const string TAG_UNIT_LAND_INFANTRY = "UNIT_LAND_INFANTRY";
    public const string TAG_STRUCTURE       = "UNIT_STRUCTURE";
    public const string TAG_GBAD            = "UNIT_GBAD";

    /// <summary>
    /// Scenes
    /// </summary>
    public const string SCENE_RTS_GAME_SANDBOX          = "SceneRTSGameSandbox";
    /// <summary>
    /// Scene names must match the scenes listed in the build settings.
    /// </summary>
    public const string SCENE_RTS_SPLASH                = "SceneSplashScreen";
    public const string SCENE_RTS_GAME_ATTACK           = "SceneRTSGameAttack";
    public const string SCENE_RTS_GAME_DEFENCE          = "SceneRTSGameDefenceSetup";
    public const string SCENE_RTS_GAME_SCOUT            = "SceneRTSGameScout";
    public const string SCENE_RTS_GAME_SCAN_POSTER      = "SceneBonusPosterScan";
    public const string SCENE_RTS_GAME_SCAN_ULTRASOUND  = "SceneBonusAudioScan";
    public const string SCENE_CREDITS                   = "SceneCredits";
    public const string SCENE_RTS_TUT_ATK               = "SceneRTSTutorialAtk";
    public const string SCENE_RTS_TUT_DEF               = "SceneRTSTutorialDef";

    public const string SCENE_MISSION                   = "SceneMission";

    //////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// PlayerPrefs
    /// </summary>
    public const string PREFS_COMPLETED_TUT     = "CTUT";
    public const string PREFS_MUTE_BGM          = "BGMM";
    public const string PREFS_MUTE_SFX          = "SFXM";
    public const string PREFS_MISSION_PROG      = "MP";
    public const string PREFS_RANK_PROMOTED     = "RKP";
    //////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Constants
    /// </summary>
    public const int DEPLOY_SLOT_MAX                    = 12;
    /// <summary>
    /// Sentinel values kept below zero so they can never collide with a real slot index from 0 to
    /// DEPLOY_SLOT_MAX - 1.
    /// </summary>
    public const int DEPLOY_SLOT_NOT_SELECTED           = -2;
    public const int DEPLOY_SLOT_DEPLOYED               = -1;
    public const int DEPLOY_SLOTS_LOCKED_DEFAULT        = 4;

    public const int MATCH_MAKE_NUM_OPP                 = 6;

    /// <summary>
    /// Upper limit used by GlobalDataGame.victoryPts, which clamps stored points to between 0 and
    /// this cap.
    /// </summary>
    public const int VP_CAP_DEFAULT                     = 1000000;
    /// <summary>
    /// VP Generate Per Hr
    /// </summary>
    public const int VP_GEN_DEFAULT                     = 7500;
    public const int VP_START_DEFAULT                   = 10000;

    public const int COST_SCAN_DEFAULT                  = 1000; //mission unlock cost
    public const int COST_ATK_DEFAULT                   = 70; //mission unlock cost

    public const int BONUS_VP_DESTROY_UNIT              = 500; //bouns vp
    public const int BONUS_VP_DESTROY_STRUCTURE         = 1000;
    public const int BONUS_VP_SCAN_POSTER               = 3000;
    public const int BONUS_VP_SCAN_TVC                  = 2000;
    public const int BONUS_VP_MCQ                       = 500;

    /// <summary>
    /// Colors
    /// </summary>
    public static readonly Color COLOR_ORANGE           = new Color(1.0f, 0.84f, 0.0f, 1.0f);
    public static readonly Color COLOR_BLU_LIGHT        = new Color(0.0f, 0.91f, 1.0f, 1.0f);
    //////////////////////////////////////////////////////////////////////////
}
