using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Vuforia;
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
			// the tutorial's arrow is a sprite in the scene's data; blank, the scene stops before it hooks its skip button
			SceneObjectRebuild(UnityEngine.Object.FindObjectOfType<SceneRtsTutBase>(), t => Harness.Field<Tk2dBounce>(t, "mArrow").gameObject.AddComponent<tk2dSprite>());
			UnityHost.Run(1f);
			Harness.Field<tk2dUIItem>(UnityEngine.Object.FindObjectOfType<SceneRtsTutBase>(), "mBtnSkip").SimulateClick();
			UnityHost.RunUntil(() => Application.loadedLevelName == BASE, 10f);
			Assert.Equal(BASE, Application.loadedLevelName);
			Assert.Equal(1, PlayerPrefs.GetInt("CTUT"));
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
