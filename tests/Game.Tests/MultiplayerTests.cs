using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	// Multiplayer jobs: match making, scouting, attacking, post-battle rewards, the defence log and the leaderboards, driven
	// through the game's windows and scenes for player1 over the real NetworkMgrSfs and the server stand-in.
	public class MultiplayerTests
	{
		// The base after sign-in with the tutorial done (CTUT=1), as play/ reaches it.
		static void Base()
		{
			PlayerPrefs.SetInt("CTUT", 1);
			Harness.SignIn();
			UnityHost.Run(1f);
			Assert.Equal("SceneRTSGameDefenceSetup", Application.loadedLevelName);
		}

		static T BaseWnd<T>(string field) { return Harness.Field<T>(Object.FindObjectOfType<SceneRtsGameDefenceSetup>(), field); }

		static ScrollAreaMatchMake Rows(WndMatchMake wnd) { return Harness.Field<ScrollAreaMatchMake>(wnd, "mScrollArea"); }

		// name, medals reward, vp reward, xp reward of each opponent row
		static string[] RowTexts(WndMatchMake wnd)
		{
			var rows = Rows(wnd);
			return Enumerable.Range(0, rows.entryCount).Select(i => Harness.Field<tk2dTextMesh[]>(rows.EntryGet(i), "mLbls"))
				.Select(l => l[0].text + " " + l[3].text + " " + l[4].text + " " + l[5].text).ToArray();
		}

		static void RunUntilScene(string scene)
		{
			UnityHost.RunUntil(() => Application.loadedLevelName == scene, 10f);
			UnityHost.Step();
			Assert.Equal(scene, Application.loadedLevelName);
		}

		// Player1 at the base picks an opponent's row in the match-making window (1 Hawkeye, 2 Viper, 3 Ghost), to attack it
		// or to scout its base.
		static void OpponentPick(int row, bool attack)
		{
			Harness.Fresh();
			Base();
			Harness.Do("click MATCH_MAKE", "wait 1", (attack ? "click mBtnAtk#" : "click mBtnScout#") + row);
			RunUntilScene(attack ? "SceneRTSGameAttack" : "SceneRTSGameScout");
		}

		static string ScreenText() { return Commands.ScreenGet(); }

		// Player1's two Apaches deployed from their slots onto the first air defence site of Hawkeye's base.
		static RtsGameAttack AttackDeploy()
		{
			OpponentPick(1, true);
			Harness.Do("wait 2", "click SLOT_1", "tap GBAD_IHAWK(Clone)", "click SLOT_2", "tap GBAD_IHAWK(Clone)");
			return Object.FindObjectOfType<RtsGameAttack>();
		}

		//---------------------------------------------------------------------------
		[Fact]
		public void MatchMakingListsOpponentsWithRewardPreviewsAndRescanChargesTheScanCost()
		{
			Harness.Fresh();
			Base();
			Harness.Do("click MATCH_MAKE", "wait 1");
			var wnd = BaseWnd<WndMatchMake>("mWndMatchMake");
			// atkRp 20: rp Round(10*defRp/20) within 1..30 (12.5 rounds to even), vp Floor(defVp/10), xp Round(5*defRp/20) within 2..20
			Assert.Equal(new[] { "LTA Hawkeye 12 3,000 6", "LTA Viper 20 6,000 10", "2LT Ghost 4 1,200 2" }, RowTexts(wnd));

			Harness.Do("click RESCAN", "wait 2");

			// every account not online, nearest in reputation first; Falcon's rp capped at 30
			Assert.Equal(new[] { "LTA Hawkeye 12 3,000 6", "2LT Ghost 4 1,200 2", "LTA Viper 20 6,000 10", "CPT Falcon 30 12,000 19" }, RowTexts(wnd));
			Assert.Equal(new List<int> { 2, 4, 3, 5 }, Harness.Account(1).opponents);
			Assert.Equal(24000, GlobalDataGame.Instance.victoryPts);
			Assert.Equal(24000, Harness.Account(1).vp);

			// the first row's attack: Hawkeye's base, the attack cost (70) charged
			Harness.Do("click mBtnAtk#1");
			RunUntilScene("SceneRTSGameAttack");
			Assert.True(Harness.Logged("OPP IS ONLINE ? False"));
			Assert.Equal(2, GlobalDataGame.Instance.playerInfoOpponentCur.info.accountId);
			Assert.Equal(24000 - 70, GlobalDataGame.Instance.victoryPts);
		}

		[Fact]
		public void MatchMakingRefusesAScanOrAnAttackThePlayerCannotAfford()
		{
			Harness.Fresh();
			Harness.Account(1).vp = 60;
			Base();
			Harness.Do("click MATCH_MAKE", "wait 1", "click RESCAN", "click mBtnAtk#1", "wait 3");

			Assert.Equal(60, GlobalDataGame.Instance.victoryPts);
			Assert.Equal(new List<int> { 2, 3, 4 }, Harness.Account(1).opponents);
			Assert.Equal(3, Rows(BaseWnd<WndMatchMake>("mWndMatchMake")).entryCount);
			Assert.Null(GlobalDataGame.Instance.playerInfoOpponentCur.info);
			Assert.Equal("SceneRTSGameDefenceSetup", Application.loadedLevelName);
		}

		[Fact]
		public void MatchMakingRefusesAnOpponentWhoIsOnline()
		{
			Harness.Fresh();
			Base();
			Harness.Do("click MATCH_MAKE", "wait 1", "server online opp_hawk", "click mBtnAtk#1", "wait 2");

			Assert.True(Harness.Logged("OPP IS ONLINE ? True"));
			Assert.Contains("Opponent is online", Commands.ScreenGet());
			Assert.False(Harness.Logged("PLAYER LOADED"));
			Assert.Equal(25000, GlobalDataGame.Instance.victoryPts);
			Assert.Equal("SceneRTSGameDefenceSetup", Application.loadedLevelName);
		}

		[Fact]
		public void ScoutingLoadsTheOpponentsBaseWithoutChargingOrSavingItAndItsAttackButtonLeadsToTheAttack()
		{
			OpponentPick(2, false);
			string oppLayout = Harness.Account(3).layout, myLayout = Harness.Account(1).layout;
			var facade = Object.FindObjectOfType<UnitMgrFacade>();
			UnityHost.Run(1f);

			Assert.Equal(3, GlobalDataGame.Instance.playerInfoOpponentCur.info.accountId);
			// Viper's nine structures, as stored
			Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6, 6, 5 }, facade.structuresAll.Select(s => (int)s.type));
			Assert.Equal(new Vector3(-160, 0, -80), facade.structuresAll[6].position);
			Assert.Equal(25000, GlobalDataGame.Instance.victoryPts);
			Assert.Equal(oppLayout, Harness.Account(3).layout);
			Assert.Equal(myLayout, Harness.Account(1).layout);

			Harness.Do("click ATTACK");
			RunUntilScene("SceneRTSGameAttack");
			Assert.Equal(25000 - 70, GlobalDataGame.Instance.victoryPts);
			Assert.Equal(9, Object.FindObjectOfType<UnitMgrFacade>().structuresAll.Count);
		}

		// The deployed units destroy the defence, the win is paid by the server's formulas on both
		// accounts, and the quiz after it pays for the right answer before the base.
		[Fact]
		public void AttackCountsDamageUntilVictoryPaysStructureBonusesAndTheWinOnBothAccountsThenTheQuiz()
		{
			var game = AttackDeploy();
			var structures = Object.FindObjectOfType<UnitMgrFacade>().structuresAll;
			Assert.Equal(24930, GlobalDataGame.Instance.victoryPts);	// attack cost 70

			UnityHost.RunUntil(() => structures.Count < 8, 60f);
			Assert.Equal(0.125f, game.damagePercentage);
			Assert.False(game.isVictory);
			UnityHost.RunUntil(() => game.isVictory, 150f);
			Assert.Equal(1f, game.damagePercentage);
			Harness.Do("wait 2");	// the summary opens half a second after the win, in a second
			Assert.Contains("mLblTitle \"VICTORY!\"", ScreenText());

			// 3000 won (Floor(30000*0.1)) and 8 structures at 1000 each; attacker rep 20, Hawkeye rep 25 vp 30000; the
			// defender's loss is worked out after the attacker's rep rose to 32
			Assert.Equal(new[] { 24930 + 3000 + 8 * 1000, 20 + 12, 40 + 6 }, new[] { Harness.Account(1).vp, Harness.Account(1).rep, Harness.Account(1).exp });
			Assert.Equal(new[] { 30000 - 3000, 25 - 8, 63 }, new[] { Harness.Account(2).vp, Harness.Account(2).rep, Harness.Account(2).exp });
			var log = DefenseLog.JsonDeserialize(Harness.Account(2).defLogs.Single());
			Assert.Equal(new object[] { 1, false, -3000, -8, 0, true }, new object[] { log.opponentAccId, log.isWin, log.vp, log.rp, log.xp, log.revenge });
			Assert.Equal(new[] { 2, 0, 0 }, log.unitsDeployed);
			Assert.Equal(-1, Harness.Account(1).opponents[0]);

			// the quiz: the right answer to the question shown
			Harness.Do("click RETURN", "wait 1.5");
			var quiz = Object.FindObjectOfType<WndQuizMcq>();
			string question = Harness.Field<tk2dTextMesh>(quiz, "mLblQuestion").text;
			var answer = Harness.Field<tk2dUIItem[]>(quiz, "mBtnAnswers")[Harness.Field<int>(quiz, "mCorrectIdx")];
			Assert.Contains(question, ScreenText());
			Harness.Do("click " + answer.name, "click DONE", "wait 0.5");
			Assert.Contains("Correct Answer! You gain 500 credits", ScreenText());
			Harness.Do("click DONE");
			RunUntilScene("SceneRTSGameDefenceSetup");
			Assert.Equal(24930 + 3000 + 8 * 1000 + 500, Harness.Account(1).vp);
		}

		[Fact]
		public void DeployingASlotsUnitCreatesAnOffenceUnitAndCountsTheDeploy()
		{
			OpponentPick(1, true);
			var game = Object.FindObjectOfType<RtsGameAttack>();
			var facade = Object.FindObjectOfType<UnitMgrFacade>();
			var created = new List<UnitBase>();
			facade.OnUnitCreated += created.Add;

			// the player picks slot 2 (an Apache) in the HUD and taps the ground south of the drop zone
			Harness.Do("click SLOT_2", "tap 640 560");

			var unit = Assert.Single(created);
			Assert.Equal(new object[] { UNITS.AIR_APACHE, FACTION.OFFENSE }, new object[] { unit.unitType, unit.faction });
			Assert.Contains(unit, facade.unitsAll);
			Assert.Equal(1, game.atkUnitDeployed);
			Assert.Equal(new[] { 1, 0, 0 }, game.unitTypeDeployed);
			Assert.Equal(BtnHudDeploy.STATE.DEPLOYED, Object.FindObjectOfType<HUDPanelDeployUnit>().SlotGet(1).curState);
			Assert.Equal(-1, game.curSelectedSlotIdx);	// the next deploy needs a new slot
			Assert.True(Harness.Logged("SHIELD RESET"));	// the first deploy ends the countdown
		}

		[Fact]
		public void DeployNeedsAnUndeployedSlotAndATapOutsideTheDropZone()
		{
			OpponentPick(1, true);
			var facade = Object.FindObjectOfType<UnitMgrFacade>();
			Harness.Do("tap 640 560");
			Assert.Contains("Please select a unit.", ScreenText());
			Harness.Do("click SLOT_1", "tap 640 300");	// in the drop zone, where units fly in from
			Assert.Contains("Cannot deploy in dropzone.", ScreenText());
			Assert.Empty(facade.unitsAll);
			Harness.Do("tap 640 560", "click SLOT_1", "tap 640 560");
			Assert.Contains("Unit deployed. Please select another unit.", ScreenText());
			Assert.Single(facade.unitsAll);
		}

		[Fact]
		public void RetreatPaysTheLossOnBothAccountsAndWritesTheDefenceLog()
		{
			OpponentPick(1, true);
			Harness.Do("wait 11", "click mBtnEndGame", "wait 1");	// after the pre-game countdown
			Assert.Contains("mLblTitle \"RETREAT!\"", ScreenText());

			// attacker rep 20, Hawkeye rep 25
			Assert.Equal(new[] { 24930, 20 - 4, 40 + 1 }, new[] { Harness.Account(1).vp, Harness.Account(1).rep, Harness.Account(1).exp });
			Assert.Equal(new[] { 30000, 25 + 4, 63 + 2 }, new[] { Harness.Account(2).vp, Harness.Account(2).rep, Harness.Account(2).exp });
			var log = DefenseLog.JsonDeserialize(Harness.Account(2).defLogs.Single());
			Assert.Equal(new object[] { 1, true, 0, 4, 2, true }, new object[] { log.opponentAccId, log.isWin, log.vp, log.rp, log.xp, log.revenge });
			Assert.Equal(2, Harness.Account(1).opponents[0]);
			Harness.Do("click RETURN");
			RunUntilScene("SceneRTSGameDefenceSetup");
		}

		[Fact]
		public void EndingTheBattleDuringTheCountdownLeavesWithoutASummaryOrRewards()
		{
			OpponentPick(1, true);
			Harness.Do("wait 2", "click mBtnEndGame");	// once the scene has faded in
			RunUntilScene("SceneRTSGameDefenceSetup");
			Assert.Equal(new[] { 24930, 20 }, new[] { Harness.Account(1).vp, Harness.Account(1).rep });
			Assert.Empty(Harness.Account(2).defLogs);
		}

		static ScrollAreaDefenseLog DefenceLogOpen()
		{
			Harness.Fresh();
			Base();
			Harness.Do("click DEFENSE_LOG", "wait 1");
			return Harness.Field<ScrollAreaDefenseLog>(BaseWnd<WndDefenseLog>("mWndDefLog"), "mScrollArea");
		}

		[Fact]
		public void DefenceLogListsTheAttacksAndRevengeAttacksThatOpponent()
		{
			var rows = DefenceLogOpen();
			Assert.Equal(1, rows.entryCount);
			var lbls = Harness.Field<tk2dTextMesh[]>(rows.EntryGet(0), "mLbls");
			Assert.Equal(new[] { "We defended our base against", "3", "LTA Viper" }, new[] { lbls[0].text, lbls[3].text, lbls[5].text });

			Harness.Do("click mBtnRevenge");
			RunUntilScene("SceneRTSGameAttack");

			Assert.Equal(3, GlobalDataGame.Instance.playerInfoOpponentCur.info.accountId);
			Assert.True(GlobalDataGame.Instance.isRevenge);
			Assert.False(DefenseLog.JsonDeserialize(Harness.Account(1).defLogs[0]).revenge);
		}

		[Fact]
		public void DefenceLogScoutVisitsTheAttackersBaseAndKeepsTheRevenge()
		{
			DefenceLogOpen();
			Harness.Do("click mBtnScout");
			RunUntilScene("SceneRTSGameScout");

			Assert.Equal(3, GlobalDataGame.Instance.playerInfoOpponentCur.info.accountId);
			Assert.True(GlobalDataGame.Instance.isVisiting);
			Assert.True(DefenseLog.JsonDeserialize(Harness.Account(1).defLogs[0]).revenge);
		}

		[Fact]
		public void DefenceLogClearEmptiesTheListAndTheServersLog()
		{
			var rows = DefenceLogOpen();
			Harness.Do("click CLEAR", "wait 1");

			Assert.Equal(0, rows.entryCount);
			Assert.True(Harness.Field<tk2dTextMesh>(BaseWnd<WndDefenseLog>("mWndDefLog"), "mLblEmpty").gameObject.activeSelf);
			Assert.Empty(Harness.Account(1).defLogs);
			// the base loaded again in this session lists nothing either
			Harness.Load("SceneRTSGameDefenceSetup", 1f);
			Harness.Do("click DEFENSE_LOG", "wait 1");
			Assert.Equal(0, Harness.Field<ScrollAreaDefenseLog>(BaseWnd<WndDefenseLog>("mWndDefLog"), "mScrollArea").entryCount);
		}

		[Fact]
		public void LeaderboardsRankEveryoneAndTheFriendsByReputation()
		{
			Environment.SetEnvironmentVariable("SOCIAL_FRIEND_IDS", "opp_ghost,opp_viper");
			try
			{
				Harness.Fresh();
				Base();
				Harness.Do("click LEADERBOARD", "wait 1");
				var wnd = BaseWnd<WndLeaderboard>("mWndLeaderboard");

				Assert.Equal(new[] { "1 CPT Falcon 75", "2 LTA Viper 40", "3 LTA Hawkeye 25", "4 2LT Player One 20", "5 2LT Ghost 8" }, Board(wnd, "mGlobal"));
				// friends' rows carry their names on the social network (the Facebook stand-in's users are named by id)
				Assert.Equal(new[] { "1 opp_viper 40", "2 player1 20", "3 opp_ghost 8" }, Board(wnd, "mFriends"));
				Assert.DoesNotContain("opp_viper", Commands.ScreenGet());

				// the friends' tab shows their rows only; a visit of the first scouts Viper's base
				Harness.Do("click FRIENDS", "wait 1");
				Assert.Contains("opp_viper", Commands.ScreenGet());
				Assert.DoesNotContain("CPT Falcon", Commands.ScreenGet());
				Harness.Do("click mBtnVisit#1");
				RunUntilScene("SceneRTSGameScout");
				Assert.Equal(3, GlobalDataGame.Instance.playerInfoOpponentCur.info.accountId);
				Assert.True(GlobalDataGame.Instance.isVisiting);
			}
			finally
			{
				Environment.SetEnvironmentVariable("SOCIAL_FRIEND_IDS", null);
			}
		}

		static IEnumerable<string> Board(WndLeaderboard wnd, string list)
		{
			var rows = Harness.Field<ScrollAreaLeaderboard>(Harness.Field<object>(wnd, list), "mScrollArea");
			return Enumerable.Range(0, rows.entryCount).Select(i => rows.EntryGet(i)).Where(p => p.gameObject.activeSelf)
				.Select(p => Harness.Field<tk2dTextMesh>(p, "mLblRank").text + " " + Harness.Field<tk2dTextMesh>(p, "mLblName").text + " " + Harness.Field<tk2dTextMesh>(p, "mLblRep").text);
		}
	}
}
