using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Bonus scans, tutorials' completion, credits roll, sandbox faction switch, the deco-config test scene.
	public class ExtrasTests
	{
		const string BASE = "SceneRTSGameDefenceSetup";

		//--- bonus window and scans
		[Fact]
		public void PosterScanPaysOnceAndTheBonusWindowThenOffersOnlyTheAudioScan()
		{
			GlobalDataGame data = BaseReach();
			int vp = data.victoryPts;
			ScanStart("SCAN_POSTER", "SceneBonusPosterScan");
			Assert.Equal(vp, data.victoryPts);
			// the camera sees the poster the scene names, loses it and sees it again
			try
			{
				Environment.SetEnvironmentVariable("VUFORIA_SEEN_TARGET", "poster");
				Harness.Do("wait 0.2");
				Assert.Equal(vp + 3000, data.victoryPts);
				Environment.SetEnvironmentVariable("VUFORIA_SEEN_TARGET", null);
				Harness.Do("wait 0.2");
				Environment.SetEnvironmentVariable("VUFORIA_SEEN_TARGET", "poster");
				Harness.Do("wait 0.2");
			}
			finally { Environment.SetEnvironmentVariable("VUFORIA_SEEN_TARGET", null); }
			Assert.Equal(vp + 3000, data.victoryPts);
			UnityHost.RunUntil(() => Application.loadedLevelName == BASE, 10f);
			BonusCollectedCheck("SceneBonusPosterScan", vp + 3000, true, false);
		}

		[Fact]
		public void AudioScanHearsTheToneInItsRangePaysOnceAndIsThenNoLongerOffered()
		{
			GlobalDataGame data = BaseReach();
			string wav = WavToneWrite(19000f);
			Environment.SetEnvironmentVariable("UNITY_MIC_WAV", wav);
			try
			{
				int vp = data.victoryPts;
				ScanStart("SCAN_AUDIO", "SceneBonusAudioScan");
				UnityHost.RunUntil(() => data.victoryPts != vp, 2f);
				Harness.Do("wait 1");
				Assert.Equal(vp + 2000, data.victoryPts);
				UnityHost.RunUntil(() => Application.loadedLevelName == BASE, 10f);
				BonusCollectedCheck("SceneBonusAudioScan", vp + 2000, false, true);
			}
			finally
			{
				Environment.SetEnvironmentVariable("UNITY_MIC_WAV", null);
				File.Delete(wav);
			}
		}

		// Another poster, or a sound without the tone, collects nothing; the back button returns with no bonus.
		[Theory]
		[InlineData("SCAN_POSTER", "SceneBonusPosterScan")]
		[InlineData("SCAN_AUDIO", "SceneBonusAudioScan")]
		public void ScanWithoutItsSignalCollectsNothingAndBackReturnsToTheBase(string btn, string scene)
		{
			GlobalDataGame data = BaseReach();
			int vp = data.victoryPts;
			string wav = WavToneWrite(1000f);
			Environment.SetEnvironmentVariable("UNITY_MIC_WAV", wav);
			Environment.SetEnvironmentVariable("VUFORIA_SEEN_TARGET", "flyer");
			try
			{
				ScanStart(btn, scene);
				Harness.Do("wait 3");
				Assert.Equal(scene, Application.loadedLevelName);
				Harness.Do("click mBtnBack");
				UnityHost.RunUntil(() => Application.loadedLevelName == BASE, 10f);
			}
			finally
			{
				Environment.SetEnvironmentVariable("UNITY_MIC_WAV", null);
				Environment.SetEnvironmentVariable("VUFORIA_SEEN_TARGET", null);
				File.Delete(wav);
			}
			BonusCollectedCheck(scene, vp, false, false);
		}

		//--- tutorials
		[Fact]
		public void TutorialSkippedIsCompletedAndReturnsToTheBase()
		{
			const string tutorial = "SceneRTSTutorialDef";
			Harness.Fresh();
			Harness.SignIn();
			SceneMgr.Instance.SetNextScene(tutorial, SceneMgr.TRANSITION.FADE);
			UnityHost.RunUntil(() => Application.loadedLevelName == tutorial, 10f);
			UnityHost.Run(1f);
			Assert.Equal(tutorial, Application.loadedLevelName);
			Assert.Equal(0, PlayerPrefs.GetInt("CTUT"));
			UnityHost.Run(1f);
			Harness.Do("click mBtnSkip");
			UnityHost.RunUntil(() => Application.loadedLevelName == BASE, 10f);
			Assert.Equal(BASE, Application.loadedLevelName);
			Assert.Equal(1, PlayerPrefs.GetInt("CTUT"));
		}

		// Its three targets destroyed by the three Apaches deployed from the slots, as the tutorial asks, between its messages
		// (a tap goes on).
		[Fact]
		public void AttackTutorialPlayedToItsEndIsCompletedAndReturnsToTheBase()
		{
			Harness.Fresh();
			Harness.SignIn();
			SceneMgr.Instance.SetNextScene("SceneRTSTutorialAtk", SceneMgr.TRANSITION.FADE);
			UnityHost.RunUntil(() => Application.loadedLevelName == "SceneRTSTutorialAtk", 10f);
			Assert.Equal(0, PlayerPrefs.GetInt("CTUT"));
			RtsGameAttack game = UnityEngine.Object.FindObjectOfType<RtsGameAttack>();
			Harness.Do("wait 2", "tap 640 600", "wait 0.5", "click SLOT_1", "wait 0.5", "tap 640 600", "wait 0.5", "tap 640 600", "wait 0.5", "tap mStructureGBAD");
			UnityHost.RunUntil(() => game.defUnitRemaining < 3, 60f);
			Harness.Do("wait 0.5");
			Assert.Contains("Well done, the target has been eliminated.", Commands.ScreenGet());
			Harness.Do("tap 640 600", "wait 0.5", "tap 640 600", "wait 0.5", "click SLOT_2", "tap 640 560", "click SLOT_3", "tap 640 560");
			Assert.Equal(3, game.atkUnitDeployed);
			UnityHost.RunUntil(() => game.defUnitRemaining == 0, 60f);
			Harness.Do("wait 1", "tap 640 600", "wait 0.5", "tap 640 600");
			UnityHost.RunUntil(() => Application.loadedLevelName == BASE, 10f);
			Assert.Equal(BASE, Application.loadedLevelName);
			Assert.Equal(1, PlayerPrefs.GetInt("CTUT"));
		}


		// The defence tutorial as a player plays it: each message tapped away, the camera dragged and pinched, the
		// command centre tapped, dragged and turned, a GBAD trained at the depot and dragged from the deploy panel,
		// three aircraft trained at the hangar; then the attack tutorial loads. Nothing is saved or charged.
		[Fact]
		public void DefenceTutorialPlayedToItsEndLoadsTheAttackTutorial()
		{
			Harness.Fresh();
			Harness.SignIn();
			Assert.Equal("SceneRTSTutorialDef", Application.loadedLevelName);
			var account = Harness.Account(1);
			(string layout, string def, string off) = (account.layout, account.deployInfoDef, account.deployInfoOff);
			Harness.Do("wait 1", "tap 100 600", "wait 0.5", "drag 300 500 500 500", "wait 0.5", "pinch 640 400 100 300", "wait 1.5",
				"tap mStructureCommandCenter", "wait 0.5", "drag mStructureCommandCenter 700 300", "wait 1.5",
				"hold ROT_L 0.5", "wait 0.3", "hold ROT_R 0.5", "wait 0.5", "tap 100 600", "wait 1.5",
				"tap mStructureGBAD", "wait 0.3", "click EQUIP_GBAD", "wait 1.5",
				"click mWndEquipGBAD/SLOT_1", "click mWndEquipGBAD/OPT_1/mBtnEquip", "click mWndEquipGBAD/BTN_EQUIP_DONE", "wait 0.5",
				"tap 100 600", "wait 1.5", "drag mPanelUnitDeploy/SLOT_1 800 250", "wait 0.5", "tap 100 600", "wait 1.5",
				"tap mStructureAirHangar", "wait 0.3", "click EQUIP_JET", "wait 1.5");
			for (int slot = 1; slot <= 3; slot++)
				Harness.Do("click mWndEquipUnit/SLOT_" + slot, "click mWndEquipUnit/OPT_1/mBtnEquip", "click mWndEquipUnit/BTN_EQUIP_DONE");
			Assert.Single(UnityEngine.Object.FindObjectsOfType<UnitStructure>(), s => s.type == STRUCTURES.GBAD_IHAWK);
			Harness.Do("wait 0.5", "tap 100 600", "wait 1.5", "tap 100 600");
			UnityHost.RunUntil(() => Application.loadedLevelName == "SceneRTSTutorialAtk", 10f);
			Assert.Equal("SceneRTSTutorialAtk", Application.loadedLevelName);
			Assert.Equal(25000, account.vp);
			Assert.Equal((layout, def, off), (account.layout, account.deployInfoDef, account.deployInfoOff));
		}

		//--- credits, sandbox, test scenes
		[Fact]
		public void CreditsRollUpThenReturnToTheBase()
		{
			BaseReach();
			SceneMgr.Instance.SetNextScene("SceneCredits", SceneMgr.TRANSITION.FADE);
			UnityHost.RunUntil(() => Application.loadedLevelName == "SceneCredits", 10f);
			Transform lbl = Harness.Field<tk2dTextMesh>(UnityEngine.Object.FindObjectOfType<SceneCredits>(), "mLblCredits").transform;
			float y = lbl.localPosition.y;
			UnityHost.Run(2.5f);
			Assert.Equal("SceneCredits", Application.loadedLevelName);
			Assert.True(lbl.localPosition.y > y + 20f);
			UnityHost.RunUntil(() => Application.loadedLevelName == BASE, 5f);
			Assert.Equal(BASE, Application.loadedLevelName);
			Assert.Empty(ExceptionsIn("SceneCredits"));
		}

		[Fact]
		public void CreditsBackButtonReturnsToTheBaseAtOnce()
		{
			Harness.Fresh();
			Harness.Load("SceneCredits", 0.5f);
			Harness.Do("click mBtnBack", "wait 1.5");
			Assert.Equal(BASE, Application.loadedLevelName);
			Assert.Empty(ExceptionsIn("SceneCredits"));
		}

		[Fact]
		public void SandboxToggleSwitchesThePlayersFactionAndItsInputsAndBackLeavesForTheBase()
		{
			BaseReach();
			SceneMgr.Instance.SetNextScene("SceneRTSGameSandbox", SceneMgr.TRANSITION.FADE);
			UnityHost.RunUntil(() => Application.loadedLevelName == "SceneRTSGameSandbox", 10f);
			UnityHost.Run(1f);
			UnitMgrFacade units = UnityEngine.Object.FindObjectOfType<UnitMgrFacade>();
			RtsGameSandbox game = UnityEngine.Object.FindObjectOfType<RtsGameSandbox>();
			tk2dUIToggleButton toggle = Harness.Field<tk2dUIToggleButton>(UnityEngine.Object.FindObjectOfType<RtsHudSandbox>(), "mToggleFaction");
			// On: the unit slots and the attacker's inputs (a slot's unit dropped by a tap); off: the defender's.
			foreach (bool offense in new[] { !toggle.IsOn, toggle.IsOn })
			{
				Harness.Do("click mToggleFaction", "wait 0.1");
				Assert.Equal(offense, toggle.IsOn);
				Assert.Equal(offense, units.isPlayerOffense);
				RtsGameContext[] inputs = Harness.Field<RtsGameContext[]>(game, "mContexts");
				Assert.Equal(offense, inputs.Any(c => c is RtsGameContextMultiplayerAtk));
				Assert.Equal(!offense, inputs.Any(c => c is RtsGameContextStructurePlacement));
			}
			Harness.Do("click mToggleFaction", "click SLOT_1", "tap 640 560", "wait 0.5");
			Assert.Equal(FACTION.OFFENSE, Assert.Single(units.unitsAll).faction);
			Harness.Do("click mBtnBack");
			UnityHost.RunUntil(() => Application.loadedLevelName == BASE, 10f);
			Assert.Equal(BASE, Application.loadedLevelName);
		}

		[Fact]
		public void DecoConfigTestSceneRoundTripsCountsAndPadsShortSaves()
		{
			Harness.Fresh();
			Harness.Load("SceneDecoCfgTest", 0.1f);
			Assert.True(Harness.Logged("DECO CAMP:2") && Harness.Logged("DECO CAONT:0"));
			Assert.DoesNotContain(Harness.Log, l => l.StartsWith("Exception"));
			// the scene's save and load, and the limit of two it runs into
			CfgDeployInfoDeco cfg = new CfgDeployInfoDeco();
			foreach (DECORATIONS d in new[] { DECORATIONS.CAMP, DECORATIONS.CAMP, DECORATIONS.CAMP, DECORATIONS.CRANE, DECORATIONS.EX_DISPLAY })
				cfg.CountAdd(d);
			CfgDeployInfoDeco loaded = CfgDeployInfoDeco.JsonDeserialize(cfg.JsonSerialize(Newtonsoft.Json.Formatting.None));
			foreach (DECORATIONS d in Enum.GetValues<DECORATIONS>().Where(d => d >= 0 && d < DECORATIONS.MAX))
				Assert.Equal(cfg.CountGet(d), loaded.CountGet(d));
			Assert.Equal(new[] { 2, 1, 1 }, new[] { loaded.CountGet(DECORATIONS.CAMP), loaded.CountGet(DECORATIONS.CRANE), loaded.CountGet(DECORATIONS.EX_DISPLAY) });
			Assert.Equal(0, loaded.RemainingGet(DECORATIONS.CAMP));
		}

		// Its buttons are immediate-mode GUI, which no stand-in draws: the scene loads and prints nothing.
		[Fact]
		public void UnitAttrTestSceneLoadsAndPrintsNothing()
		{
			Harness.Fresh();
			Harness.Load("SceneUnitAttrTest", 1f);
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<SceneUnitAttrTest>());
			Assert.Equal(new[] { "Log: [UnityHost] scene loaded: SceneUnitAttrTest" }, Harness.Log);
		}

		//--- helpers
		// A signed-in player at the base, reached through the scene manager as the game goes there.
		static GlobalDataGame BaseReach()
		{
			Harness.Fresh();
			Harness.SignIn();
			SceneMgr.Instance.SetNextScene(BASE, SceneMgr.TRANSITION.FADE);
			UnityHost.RunUntil(() => Application.loadedLevelName == BASE, 10f);
			UnityHost.Run(1f);
			Assert.Equal(BASE, Application.loadedLevelName);
			return GlobalDataGame.Instance;
		}

		// The scan chosen in the base's bonus window, once the server has said what is offered (both, at first).
		static void ScanStart(string btn, string scene)
		{
			Harness.Do("click BONUS", "wait 1.5");
			Assert.Contains("[SCAN_POSTER]", Commands.ScreenGet());
			Assert.Contains("[SCAN_AUDIO]", Commands.ScreenGet());
			Harness.Do("click " + btn);
			UnityHost.RunUntil(() => Application.loadedLevelName == scene, 5f);
			Assert.Equal(scene, Application.loadedLevelName);
		}

		// Back at the base, after a scan: the VP the server keeps, the bonuses collected, the bonus window's offer, and
		// no exception while the scan ran.
		static void BonusCollectedCheck(string scan, int vp, bool poster, bool tvc)
		{
			Assert.Equal(BASE, Application.loadedLevelName);
			Assert.Equal(vp, GlobalDataGame.Instance.victoryPts);
			Assert.Equal(vp, Harness.Account(1).vp);
			Assert.Equal((poster, tvc), (Harness.Account(1).posterCollected, Harness.Account(1).tvcCollected));
			Assert.Empty(ExceptionsIn(scan));
			Harness.Do("click BONUS", "wait 1.5");
			string screen = Commands.ScreenGet();
			Assert.Equal(!poster, screen.Contains("[SCAN_POSTER]"));
			Assert.Equal(!tvc, screen.Contains("[SCAN_AUDIO]"));
		}

		// The exceptions logged while the scene was loaded.
		static string[] ExceptionsIn(string scene)
		{
			return Harness.Log.SkipWhile(l => l != "Log: [UnityHost] scene loaded: " + scene).Skip(1)
				.TakeWhile(l => !l.StartsWith("Log: [UnityHost] scene loaded:")).Where(l => l.StartsWith("Exception")).ToArray();
		}

		// A temporary PCM16 WAV of a 4 s tone at 48 kHz, for the microphone to hear.
		static string WavToneWrite(float freq)
		{
			string path = Path.Combine(Path.GetTempPath(), "tmisc_tone_" + Guid.NewGuid().ToString("N") + ".wav");
			int rate = 48000, n = rate * 4;
			using (BinaryWriter w = new BinaryWriter(File.Create(path)))
			{
				w.Write("RIFF".ToCharArray()); w.Write(36 + n * 2); w.Write("WAVE".ToCharArray());
				w.Write("fmt ".ToCharArray()); w.Write(16); w.Write((short)1); w.Write((short)1);
				w.Write(rate); w.Write(rate * 2); w.Write((short)2); w.Write((short)16);
				w.Write("data".ToCharArray()); w.Write(n * 2);
				for (int i = 0; i < n; i++)
					w.Write((short)(16000 * Math.Sin(2 * Math.PI * freq * i / rate)));
			}
			return path;
		}
	}
}
