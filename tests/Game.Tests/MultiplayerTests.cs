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

		static object Call(object o, string method, params object[] args) { return o.GetType().GetMethod(method, ANY).Invoke(o, args); }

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

		static void Click(object owner, string button) { Harness.Field<tk2dUIItem>(owner, button).SimulateClick(); }

		static void RunUntilScene(string scene)
		{
			UnityHost.RunUntil(() => Application.loadedLevelName == scene, 10f);
			UnityHost.Step();
			Assert.Equal(scene, Application.loadedLevelName);
		}

		// The structure prefabs as their art holds them (their type; tagged as structures), then the scene's layout load
		// run again over them, since the scene's start loaded it onto blank prefabs.
		static UnitMgrFacade Relayout(Action load)
		{
			var prefabs = Harness.Field<UnitStructure[]>(Object.FindObjectOfType<RtsStructureFactory>(), "mStructurePrefabs");
			for (int i = 0; i < prefabs.Length; i++)
			{
				Harness.FieldSet(prefabs[i], "mType", (STRUCTURES)i);
				prefabs[i].gameObject.tag = "UNIT_STRUCTURE";
			}
			var facade = Object.FindObjectOfType<UnitMgrFacade>();
			foreach (var s in facade.structuresAll.ToArray())
				s.RTSObjDestroy();
			load();
			UnityHost.Step();
			return facade;
		}

		// Player1 attacks the first opponent (Hawkeye) from the match-making window.
		static RtsGameAttack Attack()
		{
			var wnd = MatchMake();
			Click(Rows(wnd).EntryGet(0), "mBtnAtk");
			RunUntilScene("SceneRTSGameAttack");
			var game = Object.FindObjectOfType<RtsGameAttack>();
			var cfg = CfgMgrFacade.Instance;
			var opp = cfg.oppCfgGame;
			Relayout(() => game.Setup(cfg.myCfgGame.cfgDeployInfoAtk.deployTypes, opp.cfgJsonDefenseLayout, opp.cfgJsonDecoLayout, opp.cfgUpgradeProgress, opp.cfgDeployInfoAtk, opp.cfgDeployInfoDef, opp.cfgDeployInfoDeco));
			return game;
		}

		// A hit that takes all of a structure's hit points; the floating "+1000" label it raises has no art (its pool's
		// prefab is blank) and throws after the bonus is counted.
		static void Destroy(UnitStructure s)
		{
			try { s.ApplyDamage(s.hitPoints + 1); }
			catch (NullReferenceException) { }
			UnityHost.Step();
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
		public void ScoutingLoadsTheOpponentsBaseWithoutChargingOrSavingIt()
		{
			var wnd = MatchMake();
			Click(Rows(wnd).EntryGet(1), "mBtnScout");
			RunUntilScene("SceneRTSGameScout");
			string oppLayout = Harness.Account(3).layout, myLayout = Harness.Account(1).layout;

			var cfg = CfgMgrFacade.Instance.oppCfgGame;
			var game = Object.FindObjectOfType<RtsGameScout>();
			var facade = Relayout(() => game.LayoutLoad(cfg.cfgJsonDefenseLayout, cfg.cfgJsonDecoLayout, cfg.cfgUpgradeProgress, cfg.cfgDeployInfoAtk, cfg.cfgDeployInfoDef, cfg.cfgDeployInfoDeco));
			UnityHost.Run(1f);

			Assert.Equal(3, GlobalDataGame.Instance.playerInfoOpponentCur.info.accountId);
			// Viper's nine structures, as stored
			Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6, 6, 5 }, facade.structuresAll.Select(s => (int)s.type));
			Assert.Equal(new Vector3(-160, 0, -80), facade.structuresAll[6].position);
			Assert.Equal(25000, GlobalDataGame.Instance.victoryPts);
			Assert.Equal(oppLayout, Harness.Account(3).layout);
			Assert.Equal(myLayout, Harness.Account(1).layout);
		}

		[Fact]
		public void AttackCountsDamageUntilVictoryAtAHundredPercentAndPaysStructureBonuses()
		{
			var game = Attack();
			var structures = Object.FindObjectOfType<UnitMgrFacade>().structuresAll.ToArray();
			Assert.Equal(24930, GlobalDataGame.Instance.victoryPts);	// attack cost 70

			Destroy(structures[0]);
			Assert.Equal(0.125f, game.damagePercentage);
			Assert.False(game.isVictory);
			foreach (var s in structures.Skip(1))
				Destroy(s);
			Assert.Equal(1f, game.damagePercentage);
			Assert.True(game.isVictory);
			UnityHost.Run(1f);

			// 3000 won (Floor(30000*0.1)) and 8 structures at 1000 each
			Assert.Equal(24930 + 3000 + 8 * 1000, GlobalDataGame.Instance.victoryPts);
		}

		static GameObject Prefab(params string[] classes) { return ((List<GameObject>)typeof(UnityHost).GetMethod("Build", ANY).Invoke(null, new object[] { classes.ToList(), true }))[0]; }

		// What the art holds for a deploy: the Apache's unit prefab (its class, its gun, its type set), the drop zone's
		// outline (a closed square round the base) and the HUD's slot panel (a toggle group of twelve slot buttons, each
		// with its sprites), given the slots' units.
		static void DeployArtSet()
		{
			var prefab = Prefab("UnitApache", "Shooter").GetComponent<UnitApache>();
			Harness.FieldSet(prefab, "mUnitType", UNITS.AIR_APACHE);
			Harness.Field<UnitBase[]>(Object.FindObjectOfType<RtsUnitFactory>(), "mUnitPrefabs")[(int)UNITS.AIR_APACHE] = prefab;
			var zone = Harness.Field<PolyLine>(Object.FindObjectOfType<DropZoneBound>(), "mPolyLine");
			zone.positions = new[] { new Vector3(-1000, 0, -1000), new Vector3(1000, 0, -1000), new Vector3(1000, 0, 1000), new Vector3(-1000, 0, 1000), new Vector3(-1000, 0, -1000) };
			var panel = Object.FindObjectOfType<HUDPanelDeployUnit>();
			var btn = Prefab("BtnHudDeploy", "tk2dUIToggleButton", "BoxCollider");
			foreach (var sprite in new[] { "mSpriteOn", "mSpriteOff", "mImgUnit" })
			{
				var part = new GameObject(sprite);
				part.transform.SetParent(btn.transform, false);
				Harness.FieldSet(btn.GetComponent<BtnHudDeploy>(), sprite, part.AddComponent<tk2dSprite>());
			}
			for (int i = 0; i < 12; i++)
				Object.Instantiate(btn, panel.transform).SetActive(true);
			panel.gameObject.AddComponent<tk2dUIToggleButtonGroup>();
			Call(panel, "Awake");
			panel.PanelUnitInit(CfgMgrFacade.Instance.myCfgGame.cfgDeployInfoAtk.deployTypes);
		}

		[Fact]
		public void DeployingASlotsUnitCreatesAnOffenceUnitAndCountsTheDeploy()
		{
			var game = Attack();
			DeployArtSet();
			var facade = Object.FindObjectOfType<UnitMgrFacade>();
			var created = new List<UnitBase>();
			facade.OnUnitCreated += created.Add;

			// the player picks slot 1 (an Apache) in the HUD and clicks the ground: the scene arms the HUD's slot, the
			// deploy context drops the unit at the clicked point
			var slot = Object.FindObjectOfType<HUDPanelDeployUnit>().SlotGet(1);
			slot.GetComponent<tk2dUIItem>().SimulateClick();
			game.curSelectedSlotIdx = Object.FindObjectOfType<RtsHudAttack>().selectedDeploySlotCur;
			Call(Object.FindObjectOfType<RtsGameContextUnitDeployClick>(), "UnitDeploy", new Vector3(0, 0, 600), new Vector2(100, 100));
			UnityHost.Step();

			var unit = Assert.Single(created);
			Assert.Equal(new object[] { UNITS.AIR_APACHE, FACTION.OFFENSE }, new object[] { unit.unitType, unit.faction });
			Assert.Contains(unit, facade.unitsAll);
			Assert.Equal(1, game.atkUnitDeployed);
			Assert.Equal(new[] { 1, 0, 0 }, game.unitTypeDeployed);
			Assert.Equal(BtnHudDeploy.STATE.DEPLOYED, slot.curState);
			Assert.Equal(-1, game.curSelectedSlotIdx);	// the next deploy needs a new slot
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void PostBattleRewardsFollowTheFormulasOnBothAccountsAndWriteTheDefenceLog(bool win)
		{
			var game = Attack();
			if (win)
				foreach (var s in Object.FindObjectOfType<UnitMgrFacade>().structuresAll.ToArray())
					Destroy(s);
			else
			{
				UnityHost.Run(11f);	// the pre-game countdown
				Call(Object.FindObjectOfType<SceneRtsGameAttack>(), "OnBtnGameEnd");	// the HUD's retreat button
			}
			UnityHost.Run(1f);

			// attacker rep 20, Hawkeye rep 25 vp 30000; a win's defender loss is worked out after the attacker's rep rose to 32
			var atk = win ? new[] { 24930 + 3000 + 8000, 20 + 12, 40 + 6 } : new[] { 24930, 20 - 4, 40 + 1 };
			var def = win ? new[] { -3000, -8, 0 } : new[] { 0, 4, 2 };
			Assert.Equal(atk, new[] { Harness.Account(1).vp, Harness.Account(1).rep, Harness.Account(1).exp });
			Assert.Equal(new[] { 30000 + def[0], 25 + def[1], 63 + def[2] }, new[] { Harness.Account(2).vp, Harness.Account(2).rep, Harness.Account(2).exp });
			var log = DefenseLog.JsonDeserialize(Harness.Account(2).defLogs.Single());
			Assert.Equal(new object[] { 1, !win, def[0], def[1], def[2], true }, new object[] { log.opponentAccId, log.isWin, log.vp, log.rp, log.xp, log.revenge });
			Assert.Equal(win ? -1 : 2, Harness.Account(1).opponents[0]);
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
