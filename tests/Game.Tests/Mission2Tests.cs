using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static Game.Tests.MissionTests;

namespace Game.Tests
{
	// Rapid Refuel, Spot the Enemy, Spot the Difference, Armament and the quiz after a mission: each played from its
	// scene with the player's taps, drags, tilts and toggles, to the summary, the VP on the server's account, the quiz.
	public class Mission2Tests
	{
		[Fact]
		public void SpotTheEnemyScoresEnemyHitsLessAllyHitsAndPays50VpAPoint()
		{
			var scene = MissionEnter("SceneSpotTheEnemy");
			RtsGameSpotTheEnemy game = scene.GetComponent<RtsGameSpotTheEnemy>();
			int vp = Harness.Account(1).vp;
			Harness.Do("click mBtnSkip", "wait 5");
			Harness.Do("click " + Blip("radar_treat"), "wait 3");
			Harness.Do("click " + Blip("radar_treat"), "wait 3");
			Harness.Do("click " + Blip("radar_ally"), "wait 3");
			Harness.Do("click " + Blip("radar_treat"), "wait 4");
			Assert.Equal(2, game.score);
			Harness.Do("wait 50");
			Assert.Equal("StateSuccess", State(scene));
			Assert.Contains("RewardVp \"100\"", Commands.ScreenGet());
			Assert.Equal(vp + 100, Harness.Account(1).vp);
			SummaryReturn("RETURN");
		}

		// Failed, the mission is played again by TRY_AGAIN: the scene loads anew, at its briefing.
		[Fact]
		public void SpotTheEnemyScoreStopsAtZeroAndNoScoreAtTimeOutFailsAndTryAgainReplaysIt()
		{
			var scene = MissionEnter("SceneSpotTheEnemy");
			RtsGameSpotTheEnemy game = scene.GetComponent<RtsGameSpotTheEnemy>();
			Harness.Do("click mBtnSkip", "wait 5");
			Harness.Do("click " + Blip("radar_treat"), "wait 3");
			Assert.Equal(1, game.score);
			Harness.Do("click " + Blip("radar_ally"));
			Harness.Do("click " + Blip("radar_ally#2"));
			Assert.Equal(0, game.score);
			Harness.Do("wait 55");
			Assert.Equal("StateFail", State(scene));
			Assert.Contains("Mission Failed", Commands.ScreenGet());
			Harness.Log.Clear();
			Harness.Do("click TRY_AGAIN", "wait 4");
			Assert.True(Harness.Logged("scene loaded: SceneSpotTheEnemy"));
			Assert.Contains("mBtnSkip", Commands.ScreenGet());
		}

		// The defects of the model shown, then the other's; a miss costs a point, a second tap on a found defect nothing;
		// NEXT turns to the other model and back to the unfinished one.
		[Fact]
		public void SpotTheDifferenceScoresHitsLessMissesSkipsFoundModelsAndPaysTheAllFoundBonus()
		{
			var scene = MissionEnter("SceneSpotTheDifference");
			RtsGameSpotTheDiff game = scene.GetComponent<RtsGameSpotTheDiff>();
			int vp = Harness.Account(1).vp;
			Harness.Do("click mBtnSkip", "wait 4");
			string first = ModelShown(), second = first == "JET" ? "CHOPPER" : "JET";
			Harness.Do($"tap {first}_DEFECT_1", $"tap {first}_DEFECT_1", "click mBtnNxt", "wait 3");
			Assert.Equal(second, ModelShown());
			Harness.Do("click mBtnNxt", "wait 3");
			Assert.Equal(first, ModelShown());
			Assert.Contains("mLblFound \"1/3\"", Commands.ScreenGet());
			Harness.Do($"tap {first}_DEFECT_2", $"tap {first}_DEFECT_3", "wait 3", $"tap {second}/Right", $"tap {second}_DEFECT_1");
			Assert.Equal((3, 4), (game.score, game.itmFound));
			Harness.Do($"tap {second}_DEFECT_2", $"tap {second}_DEFECT_3", "wait 3");
			Assert.Equal((5, 6), (game.score, game.itmFound));
			Assert.Equal("StateSuccess", State(scene));
			Assert.Equal(vp + 5 * 30 + 300, Harness.Account(1).vp);
			SummaryReturn("RETURN");
		}

		[Fact]
		public void SpotTheDifferenceMissAtZeroStaysZeroAndNothingFoundAtTimeOutFails()
		{
			var scene = MissionEnter("SceneSpotTheDifference");
			RtsGameSpotTheDiff game = scene.GetComponent<RtsGameSpotTheDiff>();
			Harness.Do("click mBtnSkip", "wait 4");
			Harness.Do($"tap {ModelShown()}/Right");
			Assert.Equal(0, game.score);
			Harness.Do("wait 240");
			Assert.Equal("StateFail", State(scene));
			SummaryReturn("RETURN2");
		}

		// The plane tilted up under the boom is held there five seconds: one refuel; the next planes are kept away. The
		// toggles take the rear view and the boom's control and give it back.
		[Fact]
		public void RapidRefuelCountsAPlaneHeldAtTheBoomFiveSecondsAndPays100VpAPlane()
		{
			var scene = MissionEnter("SceneRapidRefuel");
			RtsGameMission4 game = scene.GetComponent<RtsGameMission4>();
			int vp = Harness.Account(1).vp;
			Harness.Do("click mBtnSkip", "wait 6", "tilt 0 -0.6 0", "wait 2", "tilt 0 0 0", "wait 6");
			Assert.Equal(1, game.refueledCnt);
			Harness.Do("click mToggleCam", "wait 1");
			Assert.Equal(180f, Camera.main.transform.eulerAngles.y, 1);
			Harness.Do("click mToggleCam", "click mToggleControl");
			Assert.Equal(0f, Camera.main.transform.eulerAngles.y, 1);
			Assert.Contains("Controlling Refueling Boom", Commands.ScreenGet());
			Harness.Do("click mToggleControl");
			Assert.Contains("Controlling F16", Commands.ScreenGet());
			// the next plane flies in where this one left; held down, out of the boom's reach
			Harness.Do("tilt 0 0.6 0", "wait 230");
			Assert.Equal("StateSuccess", State(scene));
			Assert.Equal(1, game.refueledCnt);
			Assert.Equal(vp + 100, Harness.Account(1).vp);
			SummaryReturn("RETURN");
		}

		// The rear view looks back along the flight path: left and right swap, and the same tilt up still raises the plane.
		[Fact]
		public void RapidRefuelInTheRearViewTheSameTiltRaisesThePlaneToTheBoom()
		{
			var scene = MissionEnter("SceneRapidRefuel");
			RtsGameMission4 game = scene.GetComponent<RtsGameMission4>();
			Harness.Do("click mBtnSkip", "wait 6", "click mToggleCam", "wait 1", "tilt 0 -0.6 0", "wait 2", "tilt 0 0 0", "wait 6");
			Assert.Equal(1, game.refueledCnt);
		}

		// Out of range before the five seconds the count starts again; the mission left by its end button pays nothing.
		[Fact]
		public void RapidRefuelDriftingOutOfRangeRestartsTheCountAndTheEndButtonLeavesUnpaid()
		{
			var scene = MissionEnter("SceneRapidRefuel");
			RtsGameMission4 game = scene.GetComponent<RtsGameMission4>();
			int vp = Harness.Account(1).vp;
			Harness.Do("click mBtnSkip", "wait 6", "tilt 0 -0.6 0", "wait 2", "tilt 0 0 0", "wait 1");
			Assert.True(game.elapsedTimeConn > 1f);
			Harness.Do("tilt 0 0.6 0", "wait 2", "tilt 0 0 0");
			Assert.Equal(0f, game.elapsedTimeConn);
			Harness.Do("tilt 0 -0.6 0", "wait 2", "tilt 0 0 0", "wait 1");
			Assert.Equal(0, game.refueledCnt);
			Harness.Do("click mBtnEnd", "wait 3");
			Assert.Equal(BASE, Application.loadedLevelName);
			Assert.Equal(vp, Harness.Account(1).vp);
		}

		// The scene nothing loads, started by name: the loadout asked for, dragged onto the jet's hardpoints, is right.
		[Fact]
		public void ArmamentRightLoadoutCountsAndPays100VpAJet()
		{
			var scene = MissionEnter("SceneRtsGameArmament");
			RtsGameArmament game = scene.GetComponent<RtsGameArmament>();
			int vp = Harness.Account(1).vp;
			Harness.Do("click mBtnSkip", "wait 6");
			ARMAMENT[] loadout = Loadout(game.loadOutCurName);
			Harness.Do(Drag(loadout[0], 1), "wait 0.5", Drag(loadout[1], 2), "wait 0.5", "click mBtnDone");
			Assert.Equal(1, game.correctCount);
			Assert.Contains("mLblScore \"Score:1\"", Commands.ScreenGet());
			Harness.Do("click mBtnNxt", "wait 240");
			Assert.Equal("StateSuccess", State(scene));
			Assert.Contains("You have successfully armed 1 F-15.", Commands.ScreenGet());
			Assert.Equal(vp + 100, Harness.Account(1).vp);
			SummaryReturn("RETURN");
		}

		// A hardpoint refuses what its mask bars; a wrong loadout is shown right on the jet; none right at the end fails.
		[Fact]
		public void ArmamentSlotsRefuseWhatTheirMaskBarsAndAWrongLoadoutShowsTheRightOneAndFailsAtTimeOut()
		{
			var scene = MissionEnter("SceneRtsGameArmament");
			RtsGameArmament game = scene.GetComponent<RtsGameArmament>();
			Harness.Do("click mBtnSkip", "wait 6", Drag(ARMAMENT.MISSLE_3, 1), "wait 0.5");
			Assert.Equal(ARMAMENT.NONE, game.dropItmsCur[0].type);
			ARMAMENT[] loadout = Loadout(game.loadOutCurName);
			ARMAMENT wrong = loadout[1] == ARMAMENT.MISSLE_3 ? ARMAMENT.MISSLE_4 : ARMAMENT.MISSLE_3;
			Harness.Do(Drag(loadout[0], 1), "wait 0.5", Drag(wrong, 2), "wait 0.5", "click mBtnDone");
			Assert.Contains("LoadOut Wrong!", Commands.ScreenGet());
			Assert.Equal(loadout, game.dropItmsCur.Select(s => s.type));
			Assert.Equal(0, game.correctCount);
			Harness.Do("wait 240");
			Assert.Equal("StateFail", State(scene));
		}

		// After a mission's summary the quiz pays 500 for the right answer only, then leaves for the base.
		[Theory]
		[InlineData(true, 500)]
		[InlineData(false, 0)]
		public void QuizPaysForTheRightAnswerOnly(bool right, int paid)
		{
			MissionEnter("SceneSpotTheEnemy");
			Harness.Do("click mBtnSkip", "wait 63", "click RETURN2", "wait 2");
			int vp = Harness.Account(1).vp;
			string screen = Commands.ScreenGet();
			Assert.DoesNotContain("[DONE]", screen);
			// the right answer to the question shown, from the quiz data
			JObject q = JObject.Parse(File.ReadAllText(Path.Combine(Harness.Root, "src", "Resources", "Game", "CfgMcq.json")))["mMcqs"]
				.Cast<JObject>().Single(o => screen.Contains("mLblQuestion \"" + (string)o["mQuestion"] + "\""));
			int rightIdx = (int)q["mCorrectAnsIdx"];
			Harness.Do($"click ANSWER_{(right ? rightIdx : (rightIdx + 1) % 4) + 1}", "click DONE", "click DONE", "wait 3");
			Assert.Equal(vp + paid, Harness.Account(1).vp);
			Assert.Equal(BASE, Application.loadedLevelName);
		}

		//--- helpers
		// The NAME#N of the first radar blip the screen shows with that sprite (sprite#K for the Kth).
		static string Blip(string sprite)
		{
			string[] s = sprite.Split('#');
			int k = s.Length > 1 ? int.Parse(s[1]) : 1;
			string[] blips = Commands.ScreenGet().Split('\n').Where(l => l.Contains("[RadarTarget(Clone)]")).ToArray();
			int n = blips.Select((l, i) => (l, i)).Where(p => p.l.Contains("<" + s[0] + ">")).Skip(k - 1).First().i;
			return "RadarTarget(Clone)#" + (n + 1);
		}

		// The Spot the Difference model on screen.
		static string ModelShown()
		{
			return new[] { "JET", "CHOPPER" }.Single(m => GameObject.Find(m) != null);
		}

		// The loadout asked for, as its name in the loadout data tells it.
		static ARMAMENT[] Loadout(string name)
		{
			return JObject.Parse(File.ReadAllText(Path.Combine(Harness.Root, "src", "Resources", "Game", "CfgArmament.json")))["cfgs"]
				.Single(c => (string)c["name"] == name)["types"].Select(t => Enum.Parse<ARMAMENT>((string)t)).ToArray();
		}

		static string Drag(ARMAMENT type, int hardpoint)
		{
			string side = type <= ARMAMENT.MISSLE_2 ? "Left" : "Right";
			return $"drag {side}/{type} Jets/{CurJet()}/HARDPOINT_{hardpoint}";
		}

		static string CurJet()
		{
			return UnityEngine.Object.FindObjectOfType<RtsGameArmament>().dropItmsCur[0].transform.parent.name;
		}
	}
}
