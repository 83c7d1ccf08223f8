/*
 * These xUnit tests drive the game through Harness, Commands and UnityHost, then check scene
 * names, singleton state and the account store of GameServerStandIn. Each test begins with
 * Harness.Fresh(), and most then call Harness.SignIn() before acting. Time moves only through
 * UnityHost.Run and RunUntil, so each wait has a limit and the test asserts the scene afterwards.
 * Environment variables are process-wide, so the PlayerPrefs test clears its variable in finally.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using Sfs2X;
using Sfs2X.Requests;
using Sfs2X.Util;
using SmartFoxStandIn;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	// First-time account, game info loaded, session upkeep, scene transitions, mute setting.
	public class SessionTests
	{
		/// <summary>
		/// Compared with Application.loadedLevelName to detect both leaving the splash and coming
		/// back to it.
		/// </summary>
		const string SPLASH = "SceneSplashScreen";

		[Fact]
		public void FirstSignInAsksTheNameAndCreatesTheAccountWithStartingCredits()
		{
			Harness.Fresh();
			Environment.SetEnvironmentVariable("SOCIAL_USER_ID", "newcomer");
			Harness.Load(SPLASH, 3f);
			Assert.True(WndModal.isModalUp);
			// The account must not exist yet, so it can only be created by submitting the name.
			Assert.Null(GameServerStandIn.Instance.AccountGet("newcomer"));

			// DONE stays off until a name is typed.
			Assert.NotNull(Commands.Run("click DONE"));
			Harness.Do("type Rookie");
			Assert.Contains("[DONE]", Commands.ScreenGet());
			Harness.Do("click DONE");
			// Leaving the splash marks the end of account creation, so the server record is read
			// only after this wait.
			UnityHost.RunUntil(() => Application.loadedLevelName != SPLASH, 30f);

			var acc = GameServerStandIn.Instance.AccountGet("newcomer");
			Assert.Equal("Rookie", acc.playerName);
			// A new account starts with 10000 vp, and gbl.victoryPts must mirror that same figure
			// on the client.
			Assert.Equal(10000, acc.vp);
			Assert.Equal(CfgMgrFacade.Instance.cfgJsonDefenseLayoutDefault, acc.layout);
			GlobalDataGame gbl = GlobalDataGame.Instance;
			Assert.Equal(acc.accId, gbl.playerInfoMine.accountId);
			Assert.Equal("Rookie", gbl.playerInfoMine.name);
			Assert.Equal(10000, gbl.victoryPts);
			Assert.Equal("SceneRTSTutorialDef", Application.loadedLevelName);
		}

		[Fact]
		public void SignInLoadsConfigsRewardFormulasPlayerInfoAndOpponents()
		{
			Harness.Fresh();
			Harness.SignIn();

			CfgMgrFacade cfg = CfgMgrFacade.Instance;
			Assert.Equal("AH-64D Apache", cfg.UnitInfoGet(UNITS.AIR_APACHE).name);
			Assert.Equal(1000, cfg.UnitInfoAttrGet(UNITS.AIR_APACHE).mUnitCost);
			// This is a substring check on the layout JSON string, not a parse.
			Assert.Contains("-300.0", cfg.myCfgGame.cfgJsonDefenseLayout);

			GlobalDataGame gbl = GlobalDataGame.Instance;
			PlayerInfo me = gbl.playerInfoMine;
			// Packing four fields into arrays makes a failure report all of them together.
			Assert.Equal(new object[] { 1, "Player One", 40, 20 }, new object[] { me.accountId, me.name, me.expCur, me.rep });
			Assert.Equal(25000, gbl.victoryPts);
			Assert.Equal(new[] { 2, 3, 4 }, gbl.playerInfoOpponents.Select(o => o.info.accountId));
			Assert.Equal("Hawkeye", gbl.playerInfoOpponents[0].info.name);
			Assert.Equal(30000, gbl.playerInfoOpponents[0].vp);
			Assert.Equal("Viper", gbl.defenseLogs[0].playerInfo.name);

			// the seed's formulas: attack won pays Floor(defVp * 0.1), a destroyed unit Round(unitCost * 0.25)
			int rp, vp, xp;
			// Opponent 0 has vp 30000, so Floor(30000 * 0.1) gives 3000.
			Rewards.AtkEvalReward(gbl.playerGameInfoMine, gbl.playerInfoOpponents[0], out rp, out vp, out xp);
			Assert.Equal(3000, vp);
			// The Apache costs 1000, so Round(1000 * 0.25) gives 250.
			Assert.Equal(250, Rewards.UnitDestroyedEvalVp(cfg.UnitInfoAttrGet(UNITS.AIR_APACHE)));
		}

		[Fact]
		public void LostConnectionReturnsToTheSplashWhichLogsInAgain()
		{
			Harness.Fresh();
			Harness.SignIn();

			Harness.Do("server drop");
			UnityHost.RunUntil(() => Application.loadedLevelName == SPLASH, 5f);
			Assert.Equal(SPLASH, Application.loadedLevelName);

			// No command is issued between the two waits, so the second login comes from the
			// splash itself.
			UnityHost.RunUntil(() => Application.loadedLevelName != SPLASH, 30f);
			Assert.Equal("SceneRTSTutorialDef", Application.loadedLevelName);
			// 1 is the account id that SignIn gives the player, as the config test asserts.
			Assert.True(IsOnline(1));
		}

		[Fact]
		public void MaintenanceStatusHoldsTheSplashUntilRetryAfterTheBreak()
		{
			Harness.Fresh();
			// The status is set before the splash loads, so the splash's first check already sees
			// it.
			Harness.Do("server status 1");
			Harness.Load(SPLASH, 3f);
			var box = Harness.Field<WndMsgBox>(Object.FindObjectOfType<SceneSplashScreen>(), "mWndMsgBox");
			Assert.Equal("Maintenance Break", Harness.Field<tk2dTextMesh>(box, "mLblTitle").text);
			Assert.False(NetworkMgr.Instance.isInitialized);

			// The status is cleared before TRY_AGAIN is clicked, so the retry sees 0.
			Harness.Do("server status 0", "click TRY_AGAIN");
			UnityHost.RunUntil(() => Application.loadedLevelName != SPLASH, 30f);
			Assert.Equal("SceneRTSTutorialDef", Application.loadedLevelName);
			Assert.True(NetworkMgr.Instance.isInitialized);
		}

		[Fact]
		public void AdminMessageCountsDownThenLogsOut()
		{
			Harness.Fresh();
			Harness.SignIn();
			// The start time is taken before the admin message so the countdown can be measured
			// against it.
			float start = Time.time;

			Harness.Do("server admin 3 Server restart in", "wait 0.5");
			tk2dTextMesh lbl = Harness.Field<tk2dTextMesh>(Notifier.Instance, "mLblSystemMsg");
			Assert.True(lbl.gameObject.activeSelf);
			// After 0.5 of the 3 seconds, the label still shows the message text followed by
			// TimeFormat(3).
			Assert.Equal("Server restart in" + DateTimeElapsed.TimeFormat(3), lbl.text);

			UnityHost.RunUntil(() => Application.loadedLevelName == SPLASH, 10f);
			Assert.Equal(SPLASH, Application.loadedLevelName);
			// Logout must come when the countdown ends, with 0.5 of slack.
			Assert.InRange(Time.time - start, 3f, 3.5f);
			Assert.False(lbl.gameObject.activeSelf);
		}

		[Fact]
		public void SecondDeviceLoginLogsThisOneOutToTheSplashMessage()
		{
			Harness.Fresh();
			Harness.SignIn();

			var other = new SmartFox();
			other.Connect(new ConfigData { Zone = "OneForce" });
			// The crypto enumerator is drained in a plain loop instead of running as a coroutine,
			// so it finishes before the login is sent.
			IEnumerator crypto = other.InitCrypto();
			while (crypto.MoveNext()) { }
			// The second client logs in as the same user while the first session is still active.
			other.Send(new LoginRequest("player1", "", "OneForce"));
			UnityHost.RunUntil(() => Application.loadedLevelName == SPLASH, 30f);
			UnityHost.Run(3f);

			Assert.True(NetworkMgr.Instance.loggedOutExistingUser);
			Assert.Equal(SPLASH, Application.loadedLevelName);
			var box = Harness.Field<WndMsgBox>(Object.FindObjectOfType<SceneSplashScreen>(), "mWndMsgBox");
			Assert.Equal("Logged out", Harness.Field<tk2dTextMesh>(box, "mLblTitle").text);
		}

		[Fact]
		public void SceneMgrLoadsTheNextSceneOnlyAfterTheFade()
		{
			Harness.Fresh();
			Harness.SignIn();
			// Waiting out the sign-in transition means both SetNextScene calls start from an idle
			// SceneMgr.
			UnityHost.RunUntil(() => !SceneMgr.Instance.isTransitioning, 5f);

			SceneMgr.Instance.SetNextScene(SPLASH, SceneMgr.TRANSITION.FADE);
			// This request arrives while a fade is pending; the splash loads anyway, so it does
			// not replace the first request.
			SceneMgr.Instance.SetNextScene("SceneCredits", SceneMgr.TRANSITION.FADE);
			UnityHost.Run(0.1f);
			Assert.Equal("SceneRTSTutorialDef", Application.loadedLevelName);
			// By 0.4 in total the fade has ended and the first requested scene is loaded.
			UnityHost.Run(0.3f);
			Assert.Equal(SPLASH, Application.loadedLevelName);
		}

		[Fact]
		public void MuteSetInTheSettingsWindowIsKeptInPlayerPrefs()
		{
			Harness.Fresh();
			// A temporary file backs PlayerPrefs and is deleted in finally.
			string prefs = Path.GetTempFileName();
			Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", prefs);
			try
			{
				PlayerPrefs.SetInt("CTUT", 1);
				Harness.SignIn();
				Harness.Do("wait 1", "click SETTINGS", "wait 1", "click mToggleBgm");

				// Toggling mToggleBgm mutes music only: BGMM becomes 1 and SFXM stays 0.
				Assert.Equal(1, PlayerPrefs.GetInt("BGMM"));
				Assert.Equal(0, PlayerPrefs.GetInt("SFXM"));
				// its TUTORIAL button replays the defence tutorial
				Harness.Do("click TUTORIAL");
				UnityHost.RunUntil(() => Application.loadedLevelName == "SceneRTSTutorialDef", 5f);
				Assert.Equal("SceneRTSTutorialDef", Application.loadedLevelName);
				// The mute flags still hold after Reset, which is the persistence under test.
				UnityHost.Reset();
				Assert.True(AudioMgrDORVAVIA.Instance.bgmMute);
				Assert.False(AudioMgrDORVAVIA.Instance.sfxMute);
			}
			finally
			{
				Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", null);
				File.Delete(prefs);
			}
		}

		//---------------------------------------------------------------------------
		// Asked as the game asks it (OIO), over the game's own connection.
		static bool IsOnline(int accId)
		{
			// null means no reply yet; if the wait times out it stays null and the method returns
			// false.
			bool? online = null;
			NetworkMgr.Instance.OpponentIsOnline(accId, b => online = b);
			UnityHost.RunUntil(() => online != null, 5f);
			return online == true;
		}
	}
}
