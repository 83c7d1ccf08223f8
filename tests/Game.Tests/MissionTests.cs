using System;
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

		internal static string State(SceneRtsGameMissionBase s)
		{
			return typeof(SceneRtsGameMissionBase).GetProperty("curMissionState", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(s).ToString();
		}

		internal const string BASE = "SceneRTSGameDefenceSetup";

		// A signed-in player sent to a mission from the base's mission window (its entry in the window's order; Armament,
		// which nothing loads, by name), the briefing up.
		internal static SceneRtsGameMissionBase MissionEnter(string scene)
		{
			Harness.Fresh();
			PlayerPrefs.SetInt("CTUT", 1);
			Harness.SignIn();
			int entry = Array.IndexOf(new[] { "SceneMission1", "SceneMission2", "SceneRapidRefuel", "SceneMission3", "SceneSpotTheEnemy", "SceneSpotTheDifference" }, scene);
			Harness.Do("wait 1");
			if (entry >= 0)
				Harness.Do("click MISSION", "wait 1", $"click BtnMission(Clone)#{entry + 1}", "click mWndMission/DONE");
			else
				SceneMgr.Instance.SetNextScene(scene, SceneMgr.TRANSITION.FADE);
			UnityHost.RunUntil(() => Application.loadedLevelName == scene, 10f);
			Harness.Do("wait 3");
			Assert.Contains("mBtnSkip", Commands.ScreenGet());
			return Object.FindObjectOfType<SceneRtsGameMissionBase>();
		}

		// The summary's RETURN, the quiz closed unanswered: back at the base.
		internal static void SummaryReturn(string btn)
		{
			Harness.Do("click " + btn, "wait 2");
			Assert.Contains("mLblQuestion", Commands.ScreenGet());
			Harness.Do("click CLOSE", "wait 3");
			Assert.Equal(BASE, Application.loadedLevelName);
		}

		[Fact]
		public void SkyReconPaysAHundredPerAreaAndWinsWhenAllArePassed()
		{
			var scene = MissionEnter("SceneMission1");
			RtsGameMission game = scene.GetComponent<RtsGameMission>();
			int vp = Harness.Account(1).vp;
			Harness.Do("click mBtnSkip", "wait 3", "tap UAV", "wait 1");
			Assert.Equal("StateGame", State(scene));
			Harness.Do("tap AREA_1", "wait 8", "tap AREA_2", "wait 8");
			Assert.Equal(2, game.areaPassed);
			Harness.Do("tap AREA_3", "wait 8");
			Assert.Equal(3, game.areaPassed);
			Assert.Equal("StateSuccess", State(scene));
			Assert.Contains("RewardVp \"300\"", Commands.ScreenGet());
			Assert.Equal(vp + 300, Harness.Account(1).vp);
			SummaryReturn("RETURN");
		}

		// The aircraft flown to the air defence site the briefing shows are shot down, their HP bars falling; the mission
		// fails with none left, pays nothing, and TRY_AGAIN plays it again.
		[Theory]
		[InlineData("SceneMission1", "All UAVs destroyed.", "UAV")]
		[InlineData("SceneMission2", "All units destroyed.", "CHINOOK", "HERCULES", "PUMA")]
		public void AircraftFlownToTheAirDefenceSiteAreShotDownAndLosingAllFailsTheMission(string mission, string msg, params string[] units)
		{
			var scene = MissionEnter(mission);
			int vp = Harness.Account(1).vp;
			Harness.Do("click mBtnSkip", "wait 3");
			foreach (string unit in units)
				Harness.Do("tap " + unit, "wait 1", "tap GBAD", "wait 1");
			// a unit's bar shows at its first hit
			UnityHost.RunUntil(() => Object.FindObjectOfType<RtsObjBarHp>() != null, 30f);
			Assert.Equal(0.5f, Object.FindObjectOfType<RtsObjBarHp>().GetComponent<tk2dUIProgressBar>().Value);
			UnityHost.RunUntil(() => State(scene) != "StateGame", 30f);
			Assert.All(units, u => Assert.Null(GameObject.Find(u)));
			Assert.Equal("StateFail", State(scene));
			string screen = Commands.ScreenGet();
			Assert.Contains("Title \"Mission Failed\"", screen);
			Assert.Contains(msg, screen);
			Assert.Equal(vp, Harness.Account(1).vp);
			Harness.Log.Clear();
			Harness.Do("click TRY_AGAIN", "wait 4");
			Assert.True(Harness.Logged("scene loaded: " + mission));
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

		// A helicopter picks a crate by the game's seek and hold (the crate a land target within its range of the ground below
		// it) and sets it down once a drop area's trigger has it; the briefing is read through page by page.
		[Fact]
		public void SupplyDropPaysAHundredPerCrateDroppedInAnAreaAndWinsWhenAllAreDropped()
		{
			var scene = MissionEnter("SceneMission2");
			RtsGameMission2 game = scene.GetComponent<RtsGameMission2>();
			for (int i = 0; i < 7; i++)
				Harness.Do("wait 3", "click mPanel");
			Harness.Do("wait 2");
			Assert.DoesNotContain("mBtnSkip", Commands.ScreenGet());
			int vp = Harness.Account(1).vp;
			Transform crate = GameObject.Find("CRATE_1").transform;
			Harness.Do("tap CHINOOK", "wait 1", "tap CRATE_1", "wait 6");
			Assert.Equal("CHINOOK", crate.parent.name);
			Assert.False(crate.gameObject.activeSelf);
			Harness.Do("tap AREA_1", "wait 8");
			Assert.Equal(1, game.itmsDropped);
			Assert.True(crate.gameObject.activeSelf);
			foreach (var (unit, other) in new[] { ("HERCULES", "CRATE_2"), ("PUMA", "CRATE_3") })
				Harness.Do("tap " + unit, "wait 1", "tap " + other, "wait 6", "tap AREA_1", "wait 8");
			Assert.Equal(3, game.itmsDropped);
			Assert.Equal("StateSuccess", State(scene));
			Assert.Equal(vp + 300, Harness.Account(1).vp);
			SummaryReturn("RETURN");
		}

		// The Seahawk tapped lowers its sonar; a sub tapped opens the heading and altitude window, the device held level
		// drops the torpedo; the torpedo run steered away misses and counts nothing, a run held straight hits, counts the
		// tapped sub and, the last, wins.
		[Fact]
		public void SubHuntCountsTheTappedSubOnlyWhenTheTorpedoRunEndsWithAHit()
		{
			var scene = MissionEnter("SceneMission3");
			RtsGameMission3 game = scene.GetComponent<RtsGameMission3>();
			int vp = Harness.Account(1).vp;
			Harness.Do("click mBtnSkip", "wait 3", "tap SEAHAWK", "wait 4", "tap SUB_1", "wait 1");
			Assert.Contains("Altitude", Commands.ScreenGet());
			Harness.Do("tilt 0 -0.75 0", "wait 3", "tilt 0 0 0", "wait 6");
			Assert.Contains("Steer the torpedo", Commands.ScreenGet());
			Harness.Do("tilt 1 0 0", "wait 6", "tilt 0 0 0", "wait 4");
			Assert.Equal(0, game.subDestroyed);
			Assert.True(GameObject.Find("SUB_1") != null);
			foreach (string sub in new[] { "SUB_1", "SUB_2", "SUB_3" })
				Harness.Do("tap " + sub, "wait 1", "tilt 0 -0.75 0", "wait 3", "tilt 0 0 0", "wait 14");
			Assert.Equal(3, game.subDestroyed);
			Assert.Null(GameObject.Find("SUB_1"));
			Assert.Equal("StateSuccess", State(scene));
			Assert.Equal(vp + 300, Harness.Account(1).vp);
			SummaryReturn("RETURN");
		}
	}
}

