using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	public class MissionTests
	{
		static T Get<T>(object o, string field)
		{
			for (Type t = o.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
				if (f != null) return (T)f.GetValue(o);
			}
			throw new MissingFieldException(field);
		}
		static void Set(object o, string field, object v)
		{
			for (Type t = o.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
				if (f != null) { f.SetValue(o, v); return; }
			}
			throw new MissingFieldException(field);
		}

		// Loads the mission scene as built from its .scene file and rebuilds its root with the parts its scene data would
		// hold: a briefing panel with no lines, health bars (where it has them) that can follow a unit, and the mission's own (patch).
		static T MissionScene<T>(string scene, Action<T> patch) where T : SceneRtsGameMissionBase
		{
			Harness.Load(scene, 2f);
			return Rebuild(Object.FindObjectOfType<T>(), s => {
				PanelNpcMsg npc = Get<PanelNpcMsg>(s, "mNpcMsg");
				npc.gameObject.AddComponent<LblAnimTyping>().contents = new string[0];
				npc.gameObject.SetActive(false);
				UnitMgrBarHpSetup bars = s.GetComponent<UnitMgrBarHpSetup>();
				foreach (RtsObjBarHp bar in bars == null ? new RtsObjBarHp[0] : Get<RtsObjBarHp[]>(bars, "mBarPrefabs"))
				{
					bar.gameObject.AddComponent<tk2dUIProgressBar>();
					bar.gameObject.AddComponent<Tk2dUIFollowTransform>();
				}
				patch(s);
			});
		}

		static string State(SceneRtsGameMissionBase s)
		{
			return typeof(SceneRtsGameMissionBase).GetProperty("curMissionState", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(s).ToString();
		}

		[Fact]
		public void SkyReconPaysAHundredPerAreaAndWinsWhenAllArePassed()
		{
			Harness.Fresh();
			Harness.SignIn();
			AreaCircle[] areas = new AreaCircle[2];
			UnitAirPlaneLoiter unit = null;
			var scene = MissionScene<SceneRtsGameMission>("SceneMission1", sc => {
				RtsGameMission g = sc.GetComponent<RtsGameMission>();
				for (int i = 0; i < areas.Length; i++)
					areas[i] = Area(Get<Transform>(g, "mAreaMain"), new Vector3(3000 * (i + 1), 0, 0));
				unit = Child<UnitAirPlaneLoiter>(sc.transform, typeof(SphereCollider));
				Set(g, "mUnits", new[] { unit });
				Child<tk2dTextMesh>(Get<Tk2dUILblFloat>(Get<PoolLblFloating>(sc, "mLblFloatPooler"), "mGameObjectToPool").transform);
			});
			UnityHost.RunUntil(() => State(scene) == "StatePreGame", 10f);
			RtsGameMission game = scene.GetComponent<RtsGameMission>();
			game.ProcessMsg(RtsGameContextMain.MSG.ON_RTS_OBJ_SELECTED, unit);
			UnityHost.Run(0.5f);
			Assert.Equal("StateGame", State(scene));
			int vp = GlobalDataGame.Instance.victoryPts;
			foreach (AreaCircle a in areas)
			{
				unit.transform.position = a.position;
				UnityHost.Run(0.2f);
			}
			UnityHost.Run(0.5f);
			Assert.Equal(2, game.areaPassed);
			Assert.Equal("StateSuccess", State(scene));
			Assert.Equal(vp + 200, GlobalDataGame.Instance.victoryPts);
		}

		[Fact]
		public void MissionSelectPickingSubHuntLoadsItsScene()
		{
			Harness.Fresh();
			PlayerPrefs.SetInt("CTUT", 1);
			Harness.SignIn();
			Harness.Do("wait 1", "click MISSION", "wait 1");
			ScrollAreaMission list = Get<ScrollAreaMission>(Get<WndMissionSelect>(Object.FindObjectOfType<SceneRtsGameDefenceSetup>(), "mWndMission"), "mScrollArea");
			Assert.Equal(6, list.entryCount);
			// DONE with no mission picked stays
			Harness.Do("click mWndMission/DONE", "wait 1.5");
			Assert.Equal("SceneRTSGameDefenceSetup", Application.loadedLevelName);
			Assert.Equal("Sub Hunt", Get<string>(list.EntryGet(3), "mTitle"));
			Harness.Do("click BtnMission(Clone)#4", "click mWndMission/DONE");
			UnityHost.RunUntil(() => Application.loadedLevelName != "SceneRTSGameDefenceSetup", 5f);
			Assert.Equal("SceneMission3", Application.loadedLevelName);
		}

		[Fact]
		public void CampaignReplayLocksTheMissionsPastTheStoredProgress()
		{
			Harness.Fresh();
			GlobalDataGame data = GlobalDataGame.Instance;
			data.missionProgress = 2;
			data.missionProgress = 1;
			Assert.Equal(2, data.missionProgress);

			GameObject go = new GameObject("WndCampaignReplay");
			go.SetActive(false);
			WndCampaignReplay wnd = go.AddComponent<WndCampaignReplay>();
			string[] titles = { "Sky Recon", "Supply Drop", "Sub Hunt", "Rapid Refuel" };
			Set(wnd, "mCfgMissionDescription", new TextAsset("{\"mInfos\":[" + string.Join(",", titles.Select(t => "{\"mTitle\":\"" + t + "\"}")) + "]}"));
			Set(wnd, "mBtns", new[] { Child<tk2dUIItem>(go.transform), Child<tk2dUIItem>(go.transform), Child<tk2dUIItem>(go.transform) });
			Child<tk2dUIScrollableArea>(go.transform);
			// The mission buttons are awake before the window, as prefab instances placed in it.
			tk2dUIToggleButtonGroup group = new GameObject("Missions").AddComponent<tk2dUIToggleButtonGroup>();
			BtnMission[] btns = titles.Select(t => Entry(group.transform)).ToArray();
			group.AddNewToggleButtons(btns.Select(b => b.GetComponent<tk2dUIToggleButton>()).ToArray());
			group.transform.SetParent(go.transform, false);
			go.SetActive(true);
			UnityHost.Step();

			Assert.Equal(2, wnd.selectedMission);
			Assert.Equal(new[] { "Sky Recon", "Supply Drop", "-Coming soon-", "-Coming soon-" }, btns.Select(b => Get<tk2dTextMesh>(b, "mLblTitle").text));
			Assert.Equal(new[] { true, true, false, false }, btns.Select(b => b.GetComponent<Collider>().enabled));
			btns[0].GetComponent<tk2dUIItem>().SimulateClick();
			Assert.Equal(1, wnd.selectedMission);
			wnd.BtnGet(WndCampaignReplay.BTN.UNLOCK).SimulateClick();
			Assert.Equal(titles, btns.Select(b => Get<tk2dTextMesh>(b, "mLblTitle").text));
			Assert.All(btns, b => Assert.True(b.GetComponent<Collider>().enabled));
		}

		// The crate is picked by the game's seek and hold (a unit that can seek a land target, its range reaching the
		// ground under it, as its prefab holds) and counts only once a drop area's trigger has it set down.
		[Fact]
		public void SupplyDropPaysAHundredPerCrateDroppedInAnAreaAndWinsWhenAllAreDropped()
		{
			Harness.Fresh();
			Harness.SignIn();
			AreaCircle area = null;
			RtsObjectItm crate = null;
			UnitAirUAV unit = null;
			var scene = MissionScene<SceneRtsGameMission2>("SceneMission2", sc => {
				RtsGameMission2 g = sc.GetComponent<RtsGameMission2>();
				area = Area(Get<Transform>(g, "mAreaMain"), new Vector3(3000, 0, 0));
				crate = Child<RtsObjectItm>(Get<Transform>(g, "mCratesMain"), typeof(BoxCollider));
				crate.gameObject.tag = "UNIT_LAND";
				unit = Child<UnitAirUAV>(sc.transform, typeof(SphereCollider), typeof(Rigidbody), typeof(UnitExtPickup));
				Set(unit, "mUnitType", UNITS.AIR_APACHE);
				Set(unit.GetComponent<TargetRangeChk>(), "mRange", 300f);
				Set(g, "mUnits", new[] { new RtsGameMission2.Unit { mExtPickup = unit.GetComponent<UnitExtPickup>(), mIndicator = new GameObject("Indicator") } });
				Child<tk2dTextMesh>(Get<Tk2dUILblFloat>(Get<PoolLblFloating>(sc, "mLblFloatPooler"), "mGameObjectToPool").transform);
			});
			UnityHost.RunUntil(() => State(scene) == "StatePreGame", 10f);
			RtsGameMission2 game = scene.GetComponent<RtsGameMission2>();
			game.ProcessMsg(RtsGameContextMain.MSG.ON_RTS_OBJ_SELECTED, unit);
			game.ProcessMsg(RtsGameContextMain.MSG.ON_RTS_OBJ_CLICKED, crate);
			UnityHost.RunUntil(() => crate.transform.parent == unit.transform, 20f);
			Assert.False(crate.gameObject.activeSelf);
			int vp = GlobalDataGame.Instance.victoryPts;
			unit.transform.position = area.position;
			UnityHost.RunUntil(() => State(scene) != "StateGame", 20f);
			Assert.Equal(1, game.itmsDropped);
			Assert.True(crate.gameObject.activeSelf);
			Assert.Equal("StateSuccess", State(scene));
			Assert.Equal(vp + 100, GlobalDataGame.Instance.victoryPts);
		}

		// The torpedo run is the scene's own guide, built as its scene data holds it (inactive until a torpedo is out; the
		// torpedo, sub and camera with their steering parts). A run missing (the torpedo out of the area) counts nothing;
		// a run whose sub is hit, as the torpedo's collision damages it, counts the clicked sub and, the last, wins.
		[Fact]
		public void SubHuntCountsTheClickedSubOnlyWhenTheTorpedoGuideEndsWithAHit()
		{
			Harness.Fresh();
			Harness.SignIn();
			RtsObjectSub target = null;
			SceneTorpedoGuide guide = null;
			var scene = MissionScene<SceneRtsGameMission3>("SceneMission3", sc => {
				target = Child<RtsObjectSub>(Get<GameObject>(sc.GetComponent<RtsGameMission3>(), "mTargetSubContainer").transform);
				guide = Get<SceneTorpedoGuide>(sc, "mSceneTorpedoGuide");
				guide.gameObject.SetActive(false);
				foreach (Component c in new Component[] { Get<Torpedo>(guide, "mTorpedo"), Get<Submarine>(guide, "mSub") })
					foreach (Type t in new[] { typeof(AgentSteer), typeof(OrientationSetup), typeof(SphereCollider) }) c.gameObject.AddComponent(t);
				foreach (Type t in new[] { typeof(CamChase), typeof(CamShake), typeof(CamLookAtNormalized) }) Get<CamSubHunt>(guide, "mCamSubhunt").gameObject.AddComponent(t);
				Child<tk2dTextMesh>(Get<Tk2dUILblFloat>(Get<HUDMission3>(sc, "mHud"), "mLblFloating").transform);
			});
			UnityHost.RunUntil(() => State(scene) == "StatePreGame", 10f);
			RtsGameMission3 game = scene.GetComponent<RtsGameMission3>();
			game.ProcessMsg(RtsGameContextMain.MSG.ON_RTS_OBJ_SELECTED, target);
			UnityHost.Run(0.5f);
			Set(game, "mSubCur", target);
			int vp = GlobalDataGame.Instance.victoryPts;
			game.BroadcastMsgToAll(RtsGameMission3.GAME_MSG.TORPEDO_DEPLOYED);
			UnityHost.Run(0.2f);
			Get<Torpedo>(guide, "mTorpedo").transform.position = new Vector3(5000, 0, 0);
			UnityHost.Run(2.5f);
			Assert.False(guide.gameObject.activeSelf);
			Assert.Equal(0, game.subDestroyed);
			Assert.True(target.gameObject.activeSelf);
			game.BroadcastMsgToAll(RtsGameMission3.GAME_MSG.TORPEDO_DEPLOYED);
			UnityHost.Step();
			Get<Submarine>(guide, "mSub").ApplyDamage(1f);
			UnityHost.Run(3.5f);
			Assert.Equal(1, game.subDestroyed);
			Assert.False(target.gameObject.activeSelf);
			Assert.Equal("StateSuccess", State(scene));
			Assert.Equal(vp + 100, GlobalDataGame.Instance.victoryPts);
		}

		// A mission button as its prefab holds it: a toggle with a collider that Tk2dUIDisable turns off, and two labels.
		static BtnMission Entry(Transform parent)
		{
			GameObject go = new GameObject("BtnMission");
			go.transform.SetParent(parent, false);
			tk2dTextMesh lblMission = Child<tk2dTextMesh>(go.transform), lblTitle = Child<tk2dTextMesh>(go.transform);
			foreach (Type t in new[] { typeof(BoxCollider), typeof(tk2dUIItem), typeof(tk2dUIToggleButton), typeof(Tk2dUIDisable) })
				go.AddComponent(t);
			BtnMission b = go.AddComponent<BtnMission>();
			Set(b, "mLblMission", lblMission);
			Set(b, "mLblTitle", lblTitle);
			return b;
		}

		// Rebuilds a scene object, as its scene data would make it, with the parts the blank scene lacks (patch): a
		// clone of it, made before the clone wakes.
		static T Rebuild<T>(T built, Action<T> patch) where T : Component
		{
			GameObject tmpl = built.gameObject;
			tmpl.SetActive(false);
			GameObject go = Object.Instantiate(tmpl, tmpl.transform.parent);
			Object.DestroyImmediate(tmpl);
			T c = go.GetComponent<T>();
			patch(c);
			go.SetActive(true);
			return c;
		}

		static AreaCircle Area(Transform parent, Vector3 pos)
		{
			AreaCircle a = Child<AreaCircle>(parent);
			a.GetComponent<SphereCollider>().isTrigger = true;
			a.transform.position = pos;
			return a;
		}

		static T Child<T>(Transform parent, params Type[] more) where T : Component
		{
			GameObject go = new GameObject(typeof(T).Name);
			go.transform.SetParent(parent, false);
			foreach (Type t in more) go.AddComponent(t);
			return go.AddComponent<T>();
		}
	}
}

