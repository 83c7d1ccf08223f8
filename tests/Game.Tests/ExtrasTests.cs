using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Vuforia;
using Xunit;

namespace Game.Tests
{
	// Bonus scans, quiz, tutorials' completion, credits roll, sandbox faction switch, the deco-config test scene.
	public class ExtrasTests
	{
		const string BASE = "SceneRTSGameDefenceSetup";

		//--- bonus window and scans
		[Fact]
		public void PosterScanPaysOnceAndTheBonusWindowThenOffersOnlyTheAudioScan()
		{
			GlobalDataGame data = BaseReach();
			tk2dUIItem[] btns = BonusWndOpen();
			Assert.True(btns[(int)WndBonusContent.BTN.SCAN_POSTER].gameObject.activeSelf);
			Assert.True(btns[(int)WndBonusContent.BTN.SCAN_AUDIO].gameObject.activeSelf);
			btns[(int)WndBonusContent.BTN.SCAN_POSTER].SimulateClick();
			UnityHost.RunUntil(() => Application.loadedLevelName == "SceneBonusPosterScan", 5f);
			int vp = data.victoryPts;
			// the scene names its image target; the camera sees the poster, loses it and sees it again
			UnityEngine.Object.FindObjectOfType<MultiTargetBehaviour>().TrackableName = "poster";
			try
			{
				Environment.SetEnvironmentVariable("VUFORIA_SEEN_TARGET", "poster");
				UnityHost.Run(0.2f);
				Assert.Equal(vp + 3000, data.victoryPts);
				Environment.SetEnvironmentVariable("VUFORIA_SEEN_TARGET", null);
				UnityHost.Run(0.2f);
				Environment.SetEnvironmentVariable("VUFORIA_SEEN_TARGET", "poster");
				UnityHost.Run(0.2f);
			}
			finally { Environment.SetEnvironmentVariable("VUFORIA_SEEN_TARGET", null); }
			Assert.Equal(vp + 3000, data.victoryPts);
			UnityHost.RunUntil(() => Application.loadedLevelName == BASE, 10f);
			Assert.Equal(BASE, Application.loadedLevelName);
			btns = BonusWndOpen();
			Assert.False(btns[(int)WndBonusContent.BTN.SCAN_POSTER].gameObject.activeSelf);
			Assert.True(btns[(int)WndBonusContent.BTN.SCAN_AUDIO].gameObject.activeSelf);
		}

		[Fact]
		public void AudioScanHearsTheToneInItsRangePaysOnceAndIsThenNoLongerOffered()
		{
			GlobalDataGame data = BaseReach();
			string wav = Path.Combine(Path.GetTempPath(), "tmisc_tone_" + Guid.NewGuid().ToString("N") + ".wav");
			WavToneWrite(wav, 19000f, 48000, 4f);
			Environment.SetEnvironmentVariable("UNITY_MIC_WAV", wav);
			try
			{
				BonusWndOpen()[(int)WndBonusContent.BTN.SCAN_AUDIO].SimulateClick();
				UnityHost.RunUntil(() => Application.loadedLevelName == "SceneBonusAudioScan", 5f);
				int vp = data.victoryPts;
				// What the scene's data would give it: the view finder's sprite and mask (blank, the scene stops
				// there before it starts the microphone) and the listened-for band, 18950..19050 Hz.
				SceneObjectRebuild(UnityEngine.Object.FindObjectOfType<SceneAudioScan>(), scan =>
				{
					ViewFinderSizer finder = Harness.Field<ViewFinderSizer>(scan, "mViewFinder");
					finder.gameObject.AddComponent<tk2dSlicedSprite>();
					Child<tk2dUIMask>(finder.gameObject);
					SceneAudioScan.FreqRange range = new SceneAudioScan.FreqRange();
					Harness.FieldSet(range, "mFreqStart", 18950f);
					Harness.FieldSet(range, "mRange", 100f);
					Harness.FieldSet(scan, "mFreqRanges", new[] { range });
				});
				UnityHost.RunUntil(() => data.victoryPts != vp, 2f);
				UnityHost.Run(1f);
				Assert.Equal(vp + 2000, data.victoryPts);
				UnityHost.RunUntil(() => Application.loadedLevelName == BASE, 10f);
			}
			finally
			{
				Environment.SetEnvironmentVariable("UNITY_MIC_WAV", null);
				File.Delete(wav);
			}
			Assert.Equal(BASE, Application.loadedLevelName);
			tk2dUIItem[] btns = BonusWndOpen();
			Assert.True(btns[(int)WndBonusContent.BTN.SCAN_POSTER].gameObject.activeSelf);
			Assert.False(btns[(int)WndBonusContent.BTN.SCAN_AUDIO].gameObject.activeSelf);
		}

		//--- quiz
		[Theory]
		[InlineData(true, 500)]
		[InlineData(false, 0)]
		public void QuizPaysForTheRightAnswerOnly(bool right, int paid)
		{
			Harness.Fresh();
			Harness.SignIn();
			GlobalDataGame data = GlobalDataGame.Instance;
			int vp = data.victoryPts;
			WndQuizMcq wnd = QuizWndBuild(out tk2dUIItem[] answers, out tk2dTextMesh[] lbls, out tk2dUIItem done);
			wnd.WndOpen();
			UnityHost.Run(1.5f);
			// the right answer to the question shown, from the quiz data
			JObject q = JObject.Parse(File.ReadAllText(Path.Combine(Harness.Root, "src", "Resources", "Game", "CfgMcq.json")))["mMcqs"]
				.Cast<JObject>().Single(o => (string)o["mQuestion"] == Harness.Field<tk2dTextMesh>(wnd, "mLblQuestion").text);
			int rightIdx = Array.FindIndex(lbls, l => l.text == (string)q["mAns"][(int)q["mCorrectAnsIdx"]]);
			Assert.False(done.gameObject.activeSelf);
			answers[right ? rightIdx : (rightIdx + 1) % 4].SimulateClick();
			done.SimulateClick();
			done.SimulateClick();
			UnityHost.Run(1.5f);
			Assert.Equal(vp + paid, data.victoryPts);
			Assert.False(wnd.gameObject.activeSelf);
		}

		//--- tutorials
		[Theory]
		[InlineData("SceneRTSTutorialDef")]
		[InlineData("SceneRTSTutorialAtk")]
		public void TutorialSkippedIsCompletedAndReturnsToTheBase(string tutorial)
		{
			Harness.Fresh();
			Harness.SignIn();
			SceneMgr.Instance.SetNextScene(tutorial, SceneMgr.TRANSITION.FADE);
			UnityHost.RunUntil(() => Application.loadedLevelName == tutorial, 10f);
			UnityHost.Run(1f);
			Assert.Equal(tutorial, Application.loadedLevelName);
			Assert.Equal(0, PlayerPrefs.GetInt("CTUT"));
			// the attack tutorial's arrow is a sprite in the scene's data; blank, the scene stops before it hooks its skip button
			if (tutorial == "SceneRTSTutorialAtk")
				SceneObjectRebuild(UnityEngine.Object.FindObjectOfType<SceneRtsTutBase>(), t => Harness.Field<Tk2dBounce>(t, "mArrow").gameObject.AddComponent<tk2dSprite>());
			UnityHost.Run(1f);
			Harness.Do("click mBtnSkip");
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

		//--- credits, sandbox, deco-config test scene
		[Fact]
		public void CreditsRollUpThenReturnToTheBase()
		{
			BaseReach();
			SceneMgr.Instance.SetNextScene("SceneCredits", SceneMgr.TRANSITION.FADE);
			UnityHost.RunUntil(() => Application.loadedLevelName == "SceneCredits", 10f);
			SceneCredits credits = UnityEngine.Object.FindObjectOfType<SceneCredits>();
			Harness.FieldSet(credits, "mScrollSpd", 10f); // the scene's speed, in the text's units a second
			Transform lbl = Harness.Field<tk2dTextMesh>(credits, "mLblCredits").transform;
			float y = lbl.localPosition.y;
			UnityHost.Run(2.5f);
			Assert.Equal("SceneCredits", Application.loadedLevelName);
			Assert.True(lbl.localPosition.y > y + 20f);
			UnityHost.RunUntil(() => Application.loadedLevelName == BASE, 5f);
			Assert.Equal(BASE, Application.loadedLevelName);
		}

		[Fact]
		public void SandboxToggleSwitchesThePlayersFactionAndItsInputs()
		{
			BaseReach();
			SceneMgr.Instance.SetNextScene("SceneRTSGameSandbox", SceneMgr.TRANSITION.FADE);
			UnityHost.RunUntil(() => Application.loadedLevelName == "SceneRTSGameSandbox", 10f);
			// the HUD's twelve unit slots are in the scene's data; blank, the scene stops before it hooks the toggle
			SceneObjectRebuild(UnityEngine.Object.FindObjectOfType<SceneRtsGameDORVAVIASandbox>(), scene =>
			{
				HUDPanelDeployUnit panel = Harness.Field<HUDPanelDeployUnit>(Harness.Field<RtsHudSandbox>(scene, "mHud"), "mPanelUnitDeployBot");
				panel.gameObject.SetActive(true);
				panel.gameObject.AddComponent<tk2dUIToggleButtonGroup>();
				for (int i = 0; i < 12; i++)
				{
					BtnHudDeploy slot = Child<tk2dUIToggleButton>(panel.gameObject).gameObject.AddComponent<BtnHudDeploy>();
					Harness.FieldSet(slot, "mImgUnit", Child<tk2dSprite>(slot.gameObject));
				}
			});
			UnityHost.Run(1f);
			UnitMgrFacade units = UnityEngine.Object.FindObjectOfType<UnitMgrFacade>();
			RtsGameSandbox game = UnityEngine.Object.FindObjectOfType<RtsGameSandbox>();
			tk2dUIToggleButton toggle = Harness.Field<tk2dUIToggleButton>(UnityEngine.Object.FindObjectOfType<RtsHudSandbox>(), "mToggleFaction");
			foreach (bool defense in new[] { !toggle.IsOn, toggle.IsOn })
			{
				toggle.GetComponent<tk2dUIItem>().SimulateClick();
				UnityHost.Run(0.1f);
				Assert.Equal(defense, toggle.IsOn);
				Assert.Equal(!defense, units.isPlayerOffense);
				RtsGameContext[] inputs = Harness.Field<RtsGameContext[]>(game, "mContexts");
				Assert.Equal(!defense, inputs.Any(c => c is RtsGameContextMultiplayerAtk));
				Assert.Equal(defense, inputs.Any(c => c is RtsGameContextStructurePlacement));
			}
		}

		[Fact]
		public void DecoConfigTestSceneRoundTripsCountsAndPadsShortSaves()
		{
			Harness.Fresh();
			new GameObject("test").AddComponent<SceneDecoCfgTest>();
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

		// The HUD's bonus button clicked; the window's buttons once the server has answered.
		static tk2dUIItem[] BonusWndOpen()
		{
			RtsHudDefenceSetup hud = UnityEngine.Object.FindObjectOfType<RtsHudDefenceSetup>();
			Harness.Field<tk2dUIItem[]>(hud, "mBtns")[(int)RtsHudDefenceSetup.BTN.BONUS].SimulateClick();
			UnityHost.Run(1.5f);
			return Harness.Field<tk2dUIItem[]>(UnityEngine.Object.FindObjectOfType<WndBonusContent>(), "mBtns");
		}

		// The quiz window as a scene holds it: four answer toggles in a group with their labels, DONE, the marks.
		static WndQuizMcq QuizWndBuild(out tk2dUIItem[] answers, out tk2dTextMesh[] lbls, out tk2dUIItem done)
		{
			GameObject root = new GameObject("WndQuiz");
			root.SetActive(false);
			WndQuizMcq wnd = root.AddComponent<WndQuizMcq>();
			tk2dUIToggleButtonGroup group = Child<tk2dUIToggleButtonGroup>(root);
			answers = new tk2dUIItem[4];
			for (int i = 0; i < 4; i++)
			{
				answers[i] = Child<tk2dUIItem>(group.gameObject);
				answers[i].gameObject.AddComponent<tk2dSprite>();
				answers[i].gameObject.AddComponent<BoxCollider>();
			}
			Harness.FieldSet(group, "mToggleBtns", answers.Select(a => a.gameObject.AddComponent<tk2dUIToggleButton>()).ToArray());
			Harness.FieldSet(group, "mSelectedIndex", -1);
			lbls = answers.Select(a => Child<tk2dTextMesh>(a.gameObject)).ToArray();
			Harness.FieldSet(wnd, "mBtnAnswers", answers);
			Harness.FieldSet(wnd, "mLblAnswers", lbls);
			done = Child<tk2dUIItem>(root);
			Harness.FieldSet(wnd, "mBtns", new[] { Child<tk2dUIItem>(root), done });
			foreach (string f in new[] { "mLblQuestion", "mLblStatus", "mLblBtnDone" })
				Harness.FieldSet(wnd, f, Child<tk2dTextMesh>(root));
			Harness.FieldSet(wnd, "mSpriteCorrect", Child<tk2dSprite>(root));
			Harness.FieldSet(wnd, "mSpriteWrong", Child<tk2dSprite>(root));
			return wnd;
		}

		// A scene object that its blank placeholders stop, rebuilt as the scene's data would have it: completed while
		// inactive, then cloned in place of it and woken.
		static void SceneObjectRebuild<T>(T c, Action<T> complete) where T : Component
		{
			c.gameObject.SetActive(false);
			complete(c);
			GameObject clone = UnityEngine.Object.Instantiate(c.gameObject);
			UnityEngine.Object.Destroy(c.gameObject);
			clone.SetActive(true);
		}

		static T Child<T>(GameObject parent) where T : Component
		{
			GameObject go = new GameObject(typeof(T).Name);
			go.transform.SetParent(parent.transform, false);
			return go.AddComponent<T>();
		}

		static void WavToneWrite(string path, float freq, int rate, float seconds)
		{
			int n = (int)(rate * seconds);
			using (BinaryWriter w = new BinaryWriter(File.Create(path)))
			{
				w.Write("RIFF".ToCharArray()); w.Write(36 + n * 2); w.Write("WAVE".ToCharArray());
				w.Write("fmt ".ToCharArray()); w.Write(16); w.Write((short)1); w.Write((short)1);
				w.Write(rate); w.Write(rate * 2); w.Write((short)2); w.Write((short)16);
				w.Write("data".ToCharArray()); w.Write(n * 2);
				for (int i = 0; i < n; i++)
					w.Write((short)(16000 * Math.Sin(2 * Math.PI * freq * i / rate)));
			}
		}
	}
}
