using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The home base (SceneRTSGameDefenceSetup): layout edits saved and reloaded, reset,
	// credits collected over time, a decoration bought and placed.
	public class BaseTests
	{
		const BindingFlags ALL = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

		static object Call(object o, string method, params object[] args) { return o.GetType().GetMethod(method, ALL).Invoke(o, args); }

		// The player's base after sign-in, given what the scene's art holds and the blank placeholders lack: each
		// structure and decoration prefab of its type (with its collider), the credits button's fader and collider.
		// Then the scene's GameInfoInit runs again, as when game info arrives, so the base loads with all of it.
		static SceneRtsGameDefenceSetup BaseOpen()
		{
			PlayerPrefs.SetInt("CTUT", 1);
			Harness.SignIn();
			Assert.Equal("SceneRTSGameDefenceSetup", Application.loadedLevelName);
			var structs = Harness.Field<UnitStructure[]>(Object.FindObjectOfType<RtsStructureFactory>(), "mStructurePrefabs");
			for (int i = 0; i < structs.Length; i++) Harness.FieldSet(structs[i], "mType", (STRUCTURES)i);
			var decos = Harness.Field<RtsObjectDeco[]>(Object.FindObjectOfType<RtsDecoFactory>(), "mPrefabs");
			for (int i = 0; i < decos.Length; i++) { Harness.FieldSet(decos[i], "mType", (DECORATIONS)i); decos[i].gameObject.AddComponent<BoxCollider>(); }
			foreach (var d in Object.FindObjectsOfType<RtsObjectDeco>()) Harness.FieldSet(d, "mColl", d.gameObject.AddComponent<BoxCollider>());
			var btnVp = Object.FindObjectOfType<BtnResourceTimeSpan>();
			Harness.FieldSet(btnVp, "mFader", btnVp.gameObject.AddComponent<SpriteFader>());
			Harness.FieldSet(btnVp, "mColl", btnVp.gameObject.AddComponent<BoxCollider>());
			var scene = Object.FindObjectOfType<SceneRtsGameDefenceSetup>();
			Call(scene, "GameInfoInit");
			UnityHost.Step();
			return scene;
		}

		static RtsGameDefenceSetup Game(SceneRtsGameDefenceSetup scene) { return Harness.Field<RtsGameDefenceSetup>(scene, "mGame"); }
		static RtsHudDefenceSetup Hud(SceneRtsGameDefenceSetup scene) { return Harness.Field<RtsHudDefenceSetup>(scene, "mHud"); }

		static List<(STRUCTURES, Vector3)> Structures()
		{
			return Object.FindObjectOfType<UnitMgrFacade>().structuresAll.Select(s => (s.type, s.position)).ToList();
		}

		static List<(STRUCTURES, Vector3)> Structures(string layoutJson)
		{
			return CfgDefenseLayout.JsonDeserialize(layoutJson).structureList.Select(s => (s.mType, s.mPos.ToVector3())).ToList();
		}

		[Fact]
		public void LayoutPlaceMoveRemoveIsSavedToTheServerAndReloads()
		{
			Harness.Fresh();
			var scene = BaseOpen();
			var game = Game(scene);
			var facade = Object.FindObjectOfType<UnitMgrFacade>();
			Assert.Equal(Structures(Harness.Account(1).layout), Structures());

			// Remove the second GBAD (select it, its panel's REMOVE), place an Igla where a drop puts it, drag the hangar.
			var removed = facade.structuresAll[6];
			game.ProcessMsg(RtsGameContextMain.MSG.ON_RTS_OBJ_SELECTED, removed);
			Call(scene, "OnStructureBtnClicked", removed, PanelStructureInfo.BTN.REMOVE);
			CfgMgrFacade cfg = CfgMgrFacade.Instance;
			var attr = cfg.StructureInfoAttrGet(STRUCTURES.GBAD_IGLA, cfg.myCfgGame.cfgUpgradeProgress);
			var igla = facade.StructureCreate(STRUCTURES.GBAD_IGLA, attr, new Vector3(50f, 0f, -60f), new Vector3(0f, 90f, 0f));
			game.ProcessMsg(RtsGameContextMain.MSG.STRUCTURE_PLACED, igla);
			facade.structuresAll[1].position = new Vector3(-200f, 0f, 120f);
			game.ProcessMsg(RtsGameContextMain.MSG.STRUCTURE_PLACED, facade.structuresAll[1]);
			UnityHost.Run(0.2f);

			string saved = Harness.Account(1).layout;
			var expect = Structures();
			Assert.Equal(7, expect.Count);
			Assert.DoesNotContain(expect, s => s.Item2 == new Vector3(-150f, 0f, -100f));
			Assert.Equal((STRUCTURES.AIR_CRAFT_HANGAR, new Vector3(-200f, 0f, 120f)), expect[1]);
			Assert.Equal((STRUCTURES.GBAD_IGLA, new Vector3(50f, 0f, -60f)), expect[6]);
			Assert.Equal(expect, Structures(saved));
			Assert.Equal(saved, cfg.myCfgGame.cfgJsonDefenseLayout);

			game.LayoutLoad(saved, null, null, null, null, null);
			UnityHost.Step();
			Assert.Equal(expect, Structures());
		}
	
		[Fact]
		public void ResetConfirmedReturnsTheBaseToTheDefaultLayout()
		{
			Harness.Fresh();
			var scene = BaseOpen();
			string layoutDefault = Resources.Load<TextAsset>("Game/DefenseLayouts/LayoutDefault").text;
			Assert.NotEqual(Structures(layoutDefault), Structures());

			Harness.Field<tk2dUIItem[]>(Hud(scene), "mBtns")[(int)RtsHudDefenceSetup.BTN.RESET_STRUCTURE].SimulateClick();
			UnityHost.Run(1f);
			Harness.Field<WndMsgBox>(scene, "mWndMsgBox").BtnGet(WndMsgBox.BTN.OK).SimulateClick();
			UnityHost.Step();
			Assert.Equal(Structures(layoutDefault), Structures());

			// A saved layout that cannot be read loads the default too.
			Game(scene).LayoutLoad("{\"mStructs\": 5}", null, null, null, null, null);
			UnityHost.Step();
			Assert.Equal(Structures(layoutDefault), Structures());
		}

		[Theory]
		[InlineData(2.0, 2 * 7500)]
		[InlineData(100.0, 12 * 7500)]
		public void CreditsAccumulateByTheHourUpToTheCapAndCollectingSavesTheDate(double hoursAgo, int expect)
		{
			Harness.Fresh();
			Harness.Account(1).collectedVpDate = System.DateTime.UtcNow.AddHours(-hoursAgo).ToString("yyyy-MM-dd HH:mm:ss");
			var scene = BaseOpen();
			var lbl = Hud(scene).lblVpCollect;
			Harness.FieldSet(lbl, "mLbl", lbl.gameObject.AddComponent<tk2dTextMesh>());
			GlobalDataGame gdg = GlobalDataGame.Instance;
			int vp = gdg.victoryPts;

			Object.FindObjectOfType<BtnResourceTimeSpan>().GetComponent<tk2dUIItem>().SimulateClick();
			UnityHost.Run(0.2f);
			Assert.InRange(gdg.victoryPts - vp, expect, expect + 5);
			string date = Harness.Account(1).collectedVpDate;
			Assert.Equal(gdg.dateCollectedResourceVP, date);
			Assert.InRange(DateTimeElapsed.DateElapsedHours(date), 0.0, 0.01);
		}
	
		[Fact]
		public void DecorationBoughtAndPlacedIsChargedCountedAndSaved()
		{
			Harness.Fresh();
			var scene = BaseOpen();
			var decoDeploy = Object.FindObjectOfType<RtsGameContextDecoDeploy>();
			// The previewer's models (art): one for each decoration, as the scene holds them.
			Harness.Field<RtsUnitPreview>(decoDeploy, "mUnitPreviewer").mDecoPreview = Enumerable.Range(0, 9).Select(i =>
			{
				var go = new GameObject("Preview" + i);
				go.AddComponent<CollisionTriggerEvent>();
				go.transform.position = new Vector3(40f, 0f, -80f);
				return go.transform;
			}).ToArray();
			GlobalDataGame gdg = GlobalDataGame.Instance;
			int vp = gdg.victoryPts;

			// The crane's entry in the decoration window, then YES on the placement panel.
			Harness.Field<System.Action<DECORATIONS, int>>(Harness.Field<object>(scene, "mWndDeco"), "mOnDecoClicked")(DECORATIONS.CRANE, 1);
			Assert.True(Game(scene).decoPreview);
			Assert.Equal(vp, gdg.victoryPts);
			// Its buttons carry their tk2dUIItem in the art; the panel's Start then hooks them.
			var yesNo = Harness.Field<object>(decoDeploy, "mPanelYesNo");
			var btns = Harness.Field<Tk2dUIAnimator[]>(yesNo, "mBtns");
			foreach (var b in btns) Harness.FieldSet(b, "mUiItm", b.gameObject.AddComponent<tk2dUIItem>());
			Call(yesNo, "Start");
			btns[(int)PanelYesNo.BTN.YES].uiItm.SimulateClick();
			UnityHost.Run(0.2f);

			Assert.False(Game(scene).decoPreview);
			Assert.Equal(vp - 500, gdg.victoryPts);
			Assert.Equal(vp - 500, Harness.Account(1).vp);
			Assert.Equal(1, CfgDeployInfoDeco.JsonDeserialize(Harness.Account(1).deployInfoDeco).CountGet(DECORATIONS.CRANE));
			var decos = CfgDecoLayout.JsonDeserialize(Harness.Account(1).layoutDeco).decoList;
			Assert.Contains(decos, d => d.mType == DECORATIONS.CRANE && d.mPos.ToVector3() == new Vector3(40f, 0f, -80f));
			Assert.Equal(3, decos.Count);
		}
	}
}
