using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	// Multiplayer jobs: match making, scouting, attacking, post-battle rewards, the defence log and the leaderboards, driven
	// through the game's windows and scenes for player1 over the real NetworkMgrSfs and the server stand-in.
	public class MultiplayerTests
	{
		const BindingFlags ANY = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;


		// A window as its prefab holds it: built by the stand-in's scene builder (blank parts, which stop three levels
		// down), its list rows given the layout bounds and the parts their art has, then instantiated live.
		static T Wnd<T>(params string[] parts) where T : Component { return Wnd<T>(null, parts); }

		static T Wnd<T>(Action<T> art, params string[] parts) where T : Component
		{
			var lines = new[] { typeof(T).Name }.Concat(parts).ToList();
			var tmpl = ((List<GameObject>)typeof(UnityHost).GetMethod("Build", ANY).Invoke(null, new object[] { lines, true }))[0];
			foreach (var c in tmpl.GetComponentsInChildren<MonoBehaviour>(true))
				if (c.GetType().GetProperty("contentPrefab") != null)
				{
					var row = (Component)c.GetType().GetProperty("contentPrefab").GetValue(c);
					row.gameObject.AddComponent<tk2dUILayout>();
					Parts(row, 1);
				}
			art?.Invoke(tmpl.GetComponent<T>());
			var go = (GameObject)Object.Instantiate(tmpl);
			go.SetActive(true);
			UnityHost.Step();
			return go.GetComponent<T>();
		}

		// Blank parts for a game component's empty part fields, and for theirs, depth levels down.
		static void Parts(Component c, int depth)
		{
			for (Type t = c.GetType(); t.Assembly == typeof(WndMatchMake).Assembly; t = t.BaseType)
				foreach (var f in t.GetFields(ANY | BindingFlags.DeclaredOnly).Where(f => typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract))
				{
					var part = (Component)f.GetValue(c);
					if (part == null)
					{
						var go = new GameObject(f.Name);
						go.transform.SetParent(c.transform, false);
						f.SetValue(c, part = go.AddComponent(f.FieldType));
					}
					if (depth > 0)
						Parts(part, depth - 1);
				}
		}

		static WndMatchMake MatchMake()
		{
			Harness.Fresh();
			Harness.SignIn();
			var wnd = Wnd<WndMatchMake>("WndModal", "WndTransitionSkew");
			wnd.OnAtkEvalCbSet(() => !CfgMgrFacade.Instance.myCfgGame.cfgDeployInfoAtk.IsEmpty());
			wnd.OpponentEntrySetup();
			return wnd;
		}

		static ScrollAreaMatchMake Rows(WndMatchMake wnd) { return Harness.Field<ScrollAreaMatchMake>(wnd, "mScrollArea"); }

		// name, medals reward, vp reward, xp reward of each opponent row
		static string[] RowTexts(WndMatchMake wnd)
		{
			var rows = Rows(wnd);
			return Enumerable.Range(0, rows.entryCount).Select(i => Harness.Field<tk2dTextMesh[]>(rows.EntryGet(i), "mLbls"))
				.Select(l => l[0].text + " " + l[3].text + " " + l[4].text + " " + l[5].text).ToArray();
		}

		static void Click(object owner, string button) { Harness.Field<tk2dUIItem>(owner, button).SimulateClick(); }

		static void RunUntilScene(string scene)
		{
			UnityHost.RunUntil(() => Application.loadedLevelName == scene, 10f);
			UnityHost.Step();
			Assert.Equal(scene, Application.loadedLevelName);
		}

		// Player1 at the base picks an opponent of the list the sign-in brought, as the match-making window does (the opponent
		// set, its layout fetched, the attack cost spent for an attack), and is taken to the attack or the scout scene.
		static void OpponentPick(int idx, bool attack)
		{
			Harness.Fresh();
			PlayerPrefs.SetInt("CTUT", 1);
			Harness.SignIn();
			var data = GlobalDataGame.Instance;
			var opp = data.playerInfoOpponentCur = data.playerInfoOpponents[idx];
			NetworkMgr.Instance.OpponentLayoutInfoGetOnlineChk(opp.info.accountId, () => {
				data.isVisiting = false;
				if (attack)
					data.MyVptSpend(CfgMgrFacade.Instance.atkCost, true);
				SceneMgr.Instance.SetNextScene(attack ? "SceneRTSGameAttack" : "SceneRTSGameScout", SceneMgr.TRANSITION.FADE);
			});
			RunUntilScene(attack ? "SceneRTSGameAttack" : "SceneRTSGameScout");
		}

		static string ScreenText() { return Commands.ScreenGet(); }

		// Player1's two Apaches deployed from their slots onto the first air defence site of Hawkeye's base.
		static RtsGameAttack AttackDeploy()
		{
			OpponentPick(0, true);
			Harness.Do("wait 2", "click SLOT_1", "tap GBAD_IHAWK(Clone)", "click SLOT_2", "tap GBAD_IHAWK(Clone)");
			return Object.FindObjectOfType<RtsGameAttack>();
		}

		//---------------------------------------------------------------------------
		[Fact]
		public void MatchMakingListsOpponentsWithRewardPreviewsAndRescanChargesTheScanCost()
		{
			var wnd = MatchMake();
			// atkRp 20: rp Round(10*defRp/20) within 1..30 (12.5 rounds to even), vp Floor(defVp/10), xp Round(5*defRp/20) within 2..20
			Assert.Equal(new[] { "LTA Hawkeye 12 3,000 6", "LTA Viper 20 6,000 10", "2LT Ghost 4 1,200 2" }, RowTexts(wnd));

			Harness.Field<tk2dUIItem[]>(wnd, "mBtns")[(int)WndMatchMake.BTN.RESCAN].SimulateClick();
			UnityHost.Run(2f);

			// every account not online, nearest in reputation first; Falcon's rp capped at 30
			Assert.Equal(new[] { "LTA Hawkeye 12 3,000 6", "2LT Ghost 4 1,200 2", "LTA Viper 20 6,000 10", "CPT Falcon 30 12,000 19" }, RowTexts(wnd));
			Assert.Equal(new List<int> { 2, 4, 3, 5 }, Harness.Account(1).opponents);
			Assert.Equal(24000, GlobalDataGame.Instance.victoryPts);
			Assert.Equal(24000, Harness.Account(1).vp);
		}

		[Fact]
		public void MatchMakingRefusesAScanOrAnAttackThePlayerCannotAfford()
		{
			var wnd = MatchMake();
			GlobalDataGame.Instance.victoryPts = 60;

			Harness.Field<tk2dUIItem[]>(wnd, "mBtns")[(int)WndMatchMake.BTN.RESCAN].SimulateClick();
			Click(Rows(wnd).EntryGet(0), "mBtnAtk");
			UnityHost.Run(3f);

			Assert.Equal(60, GlobalDataGame.Instance.victoryPts);
			Assert.Equal(new List<int> { 2, 3, 4 }, Harness.Account(1).opponents);
			Assert.Equal(3, Rows(wnd).entryCount);
			Assert.Null(GlobalDataGame.Instance.playerInfoOpponentCur.info);
			Assert.NotEqual("SceneRTSGameAttack", Application.loadedLevelName);
		}

		[Fact]
		public void ScoutingLoadsTheOpponentsBaseWithoutChargingOrSavingItAndItsAttackButtonLeadsToTheAttack()
		{
			OpponentPick(1, false);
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

		// Jobs 19-21 and 32: the deployed units destroy the defence, the win is paid by the server's formulas on both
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
			int right = Harness.Field<int>(quiz, "mCorrectIdx");
			Assert.Contains(question, ScreenText());
			Harness.Do("click mBtnAnswers" + right, "click DONE", "wait 0.5");
			Assert.Contains("Correct Answer! You gain 500 credits", ScreenText());
			Harness.Do("click DONE");
			RunUntilScene("SceneRTSGameDefenceSetup");
			Assert.Equal(24930 + 3000 + 8 * 1000 + 500, Harness.Account(1).vp);
		}

		[Fact]
		public void DeployingASlotsUnitCreatesAnOffenceUnitAndCountsTheDeploy()
		{
			OpponentPick(0, true);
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
			OpponentPick(0, true);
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
			OpponentPick(0, true);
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
			OpponentPick(0, true);
			Harness.Do("wait 2", "click mBtnEndGame");	// once the scene has faded in
			RunUntilScene("SceneRTSGameDefenceSetup");
			Assert.Equal(new[] { 24930, 20 }, new[] { Harness.Account(1).vp, Harness.Account(1).rep });
			Assert.Empty(Harness.Account(2).defLogs);
		}

		[Fact]
		public void DefenceLogListsTheAttacksAndRevengeAttacksThatOpponent()
		{
			Harness.Fresh();
			Harness.SignIn();
			var wnd = Wnd<WndDefenseLog>("WndModal", "WndTransitionSkew");
			var rows = Harness.Field<ScrollAreaDefenseLog>(wnd, "mScrollArea");
			Assert.Equal(1, rows.entryCount);
			var lbls = Harness.Field<tk2dTextMesh[]>(rows.EntryGet(0), "mLbls");
			Assert.Equal(new[] { "We defended our base against", "3", "LTA Viper" }, new[] { lbls[0].text, lbls[3].text, lbls[5].text });

			Click(rows.EntryGet(0), "mBtnRevenge");
			RunUntilScene("SceneRTSGameAttack");

			Assert.Equal(3, GlobalDataGame.Instance.playerInfoOpponentCur.info.accountId);
			Assert.True(GlobalDataGame.Instance.isRevenge);
			Assert.False(DefenseLog.JsonDeserialize(Harness.Account(1).defLogs[0]).revenge);
		}

		[Fact]
		public void LeaderboardsRankEveryoneAndTheFriendsByReputation()
		{
			Environment.SetEnvironmentVariable("SOCIAL_FRIEND_IDS", "opp_ghost,opp_viper");
			try
			{
				Harness.Fresh();
				Harness.SignIn();
				// the friends list's container is the window itself
				var wnd = Wnd<WndLeaderboard>(w => {
					var friends = Harness.Field<object>(w, "mFriends");
					Object.DestroyImmediate(Harness.Field<Component>(friends, "mWndContainer").gameObject);
					Harness.FieldSet(friends, "mWndContainer", w);
				}, "WndModal", "WndTransitionSkew");
				wnd.WndOpen();
				UnityHost.Run(1f);

				Assert.Equal(new[] { "1 CPT Falcon 75", "2 LTA Viper 40", "3 LTA Hawkeye 25", "4 2LT Player One 20", "5 2LT Ghost 8" }, Board(wnd, "mGlobal"));
				// friends' rows carry their names on the social network (the Facebook stand-in's users are named by id)
				Assert.Equal(new[] { "1 opp_viper 40", "2 player1 20", "3 opp_ghost 8" }, Board(wnd, "mFriends"));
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
