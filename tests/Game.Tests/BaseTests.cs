using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The home base (SceneRTSGameDefenceSetup), driven as a player does from the start: layout edits saved and
	// reloaded, reset, credits collected over time, a decoration bought and placed, a unit's info.
	public class BaseTests
	{
		const string BASE = "SceneRTSGameDefenceSetup";

		// The player's base after sign-in (the tutorial done), settled.
		internal static void BaseOpen()
		{
			PlayerPrefs.SetInt("CTUT", 1);
			Harness.SignIn();
			Assert.Equal(BASE, Application.loadedLevelName);
			Harness.Do("wait 1");
		}

		// Positions to a tenth, angles to a degree, as the saved layout keeps them.
		static (STRUCTURES, Vector3, float) Rounded(STRUCTURES t, Vector3 p, float rotY)
		{
			return (t, new Vector3(Mathf.Round(p.x * 10f), Mathf.Round(p.y * 10f), Mathf.Round(p.z * 10f)) * 0.1f, Mathf.Round(rotY));
		}

		static List<(STRUCTURES, Vector3, float)> Structures()
		{
			return Object.FindObjectOfType<UnitMgrFacade>().structuresAll.Select(s => Rounded(s.type, s.position, s.transform.rotation.eulerAngles.y)).ToList();
		}

		static List<(STRUCTURES, Vector3, float)> Structures(string layoutJson)
		{
			return CfgDefenseLayout.JsonDeserialize(layoutJson).structureList.Select(s => Rounded(s.mType, s.mPos.ToVector3(), s.mRot.ToVector3().y)).ToList();
		}

		// The connection lost: the splash signs in again and loads the base from the server's data.
		internal static void Relogin()
		{
			Harness.Do("server drop");
			UnityHost.RunUntil(() => Application.loadedLevelName == "SceneSplashScreen", 5f);
			UnityHost.RunUntil(() => Application.loadedLevelName == BASE, 30f);
			Harness.Do("wait 1");
		}

		[Fact]
		public void LayoutPlaceMoveRotateRemoveIsSavedToTheServerAndReloads()
		{
			Harness.Fresh();
			BaseOpen();
			Assert.Equal(Structures(Harness.Account(1).layout), Structures());
			var removed = Structures()[5];

			// A GBAD removed from its panel frees its slot; the slot's GBAD is dragged onto the terrain, then tapped,
			// dragged further and turned with the rotate button held.
			Harness.Do("tap GBAD_IHAWK(Clone)", "click REMOVE", "drag mPanelUnitDeployStruct/SLOT_1 800 300", "wait 0.2");
			var dropped = Structures()[6];
			Harness.Do("tap 800 300", "drag 800 300 700 350", "hold ROT_L 1", "wait 0.2");

			string saved = Harness.Account(1).layout;
			var expect = Structures();
			Assert.Equal(7, expect.Count);
			Assert.DoesNotContain(removed, expect);
			Assert.Equal(STRUCTURES.GBAD_IHAWK, expect[6].Item1);
			Assert.NotEqual(dropped.Item2, expect[6].Item2);
			Assert.NotEqual(0f, expect[6].Item3);
			Assert.Equal(expect, Structures(saved));
			Assert.Equal(saved, CfgMgrFacade.Instance.myCfgGame.cfgJsonDefenseLayout);
			Assert.True(Harness.Logged("LAYOUT SAVED!"));

			Relogin();
			Assert.Equal(expect, Structures());
		}

		// Put over a building, a moved structure is back where it was once deselected and is not saved, a GBAD from the
		// deploy panel is not placed and its slot stays free, a decoration is not bought.
		[Fact]
		public void PlacingOverABuildingIsRefusedAndNothingOfItIsSaved()
		{
			Harness.Fresh();
			BaseOpen();
			var before = Structures();
			Harness.Do("tap GBAD_IHAWK(Clone)", "drag GBAD_IHAWK(Clone) COMMAND_CENTER(Clone)", "wait 0.2");
			Assert.NotEqual(before, Structures());
			Harness.Do("tap 100 100", "wait 0.2");
			Assert.Equal(before, Structures());
			Assert.Equal(before, Structures(Harness.Account(1).layout));

			Harness.Do("tap GBAD_IHAWK(Clone)", "click REMOVE", "drag mPanelUnitDeployStruct/SLOT_1 COMMAND_CENTER(Clone)", "wait 0.2");
			Assert.Equal(6, Structures().Count);
			Harness.Do("drag mPanelUnitDeployStruct/SLOT_1 800 300", "wait 0.2");
			Assert.Equal(7, Structures(Harness.Account(1).layout).Count);

			int vp = Harness.Account(1).vp;
			Harness.Do("click DECO", "wait 1", "click BtnDecoration(Clone)#3", "wait 1", "click YES", "wait 0.2");
			Assert.Contains("Decoration Not Placeable", Commands.ScreenGet());
			Assert.Equal(vp, Harness.Account(1).vp);
		}

		[Fact]
		public void ResetConfirmedReturnsTheBaseToTheDefaultLayoutAndCancelKeepsIt()
		{
			Harness.Fresh();
			BaseOpen();
			string layoutDefault = Resources.Load<TextAsset>("Game/DefenseLayouts/LayoutDefault").text;
			var layout = Structures();
			Assert.NotEqual(Structures(layoutDefault), layout);

			Harness.Do("click RESET_STRUCTURE", "wait 1", "click mWndMsgBox/CANCEL", "wait 1");
			Assert.Equal(layout, Structures());
			Harness.Do("click RESET_STRUCTURE", "wait 1", "click mWndMsgBox/OK", "wait 1");
			Assert.Equal(Structures(layoutDefault), Structures());
			Assert.Equal(Structures(layoutDefault), Structures(Harness.Account(1).layout));
		}

		[Fact]
		public void ASavedLayoutThatCannotBeReadLoadsTheDefault()
		{
			Harness.Fresh();
			Harness.Account(1).layout = "{\"mStructs\": 5}";
			BaseOpen();
			Assert.Equal(Structures(Resources.Load<TextAsset>("Game/DefenseLayouts/LayoutDefault").text), Structures());
		}

		[Theory]
		[InlineData(2.0, 2 * 7500)]
		[InlineData(100.0, 12 * 7500)]
		public void CreditsAccumulateByTheHourUpToTheCapAndCollectingSavesTheDate(double hoursAgo, int expect)
		{
			Harness.Fresh();
			Harness.Account(1).collectedVpDate = System.DateTime.UtcNow.AddHours(-hoursAgo).ToString("yyyy-MM-dd HH:mm:ss");
			BaseOpen();
			GlobalDataGame gdg = GlobalDataGame.Instance;
			int vp = gdg.victoryPts;

			Harness.Do("click mBtnResVp", "wait 0.2");
			Assert.InRange(gdg.victoryPts - vp, expect, expect + 5);
			Assert.InRange(Harness.Account(1).vp - vp, expect, expect + 5);
			string date = Harness.Account(1).collectedVpDate;
			Assert.Equal(gdg.dateCollectedResourceVP, date);
			Assert.InRange(DateTimeElapsed.DateElapsedHours(date), 0.0, 0.01);
		}

		[Fact]
		public void DecorationBoughtAndPlacedIsChargedCountedAndSavedAndRemovedIsRefunded()
		{
			Harness.Fresh();
			BaseOpen();
			GlobalDataGame gdg = GlobalDataGame.Instance;
			int vp = gdg.victoryPts;

			// The crane's entry (the window lists crate, camp, container A and B, crane, ...): its preview shows at the
			// screen's centre, is dragged, and YES places it.
			Harness.Do("click DECO", "wait 1", "click BtnDecoration(Clone)#5", "wait 1");
			Assert.Equal(vp, gdg.victoryPts);
			Harness.Do("drag Previewer/CRANE 700 250", "click YES", "wait 0.2");
			Assert.Equal(vp - 500, gdg.victoryPts);
			Assert.Equal(vp - 500, Harness.Account(1).vp);
			Assert.Equal(1, CfgDeployInfoDeco.JsonDeserialize(Harness.Account(1).deployInfoDeco).CountGet(DECORATIONS.CRANE));
			var decos = CfgDecoLayout.JsonDeserialize(Harness.Account(1).layoutDeco).decoList;
			RtsObjectDeco crane = Object.FindObjectsOfType<RtsObjectDeco>().Single(d => d.type == DECORATIONS.CRANE);
			Assert.Contains(decos, d => d.mType == DECORATIONS.CRANE && (d.mPos.ToVector3() - crane.position).magnitude < 0.1f);
			Assert.Equal(3, decos.Count);

			Harness.Do("tap 700 250", "click REMOVE", "wait 0.2");
			Assert.Equal(vp, Harness.Account(1).vp);
			Assert.Equal(0, CfgDeployInfoDeco.JsonDeserialize(Harness.Account(1).deployInfoDeco).CountGet(DECORATIONS.CRANE));
		}

		[Fact]
		public void ADecorationIsNotBoughtWithTooFewCreditsAndNoMoreThanTwoOfATypeArePlaced()
		{
			Harness.Fresh();
			Harness.Account(1).vp = 400;
			BaseOpen();
			// The crane costs 500; the camp 300, one of two placed.
			Harness.Do("click DECO", "wait 1", "click BtnDecoration(Clone)#5", "wait 0.5");
			Assert.Contains("Insufficient Credits", Commands.ScreenGet());
			Assert.False(Commands.ObjectsFind("mPanelYesNo").Single().activeSelf);
			Collider camp = Commands.ObjectsFind("BtnDecoration(Clone)").ElementAt(1).GetComponent<Collider>();
			Assert.True(camp.enabled);
			Harness.Do("click BtnDecoration(Clone)#2", "wait 1", "drag Previewer/CAMP 700 250", "click YES", "wait 0.2");
			Assert.Equal(100, Harness.Account(1).vp);
			Assert.Equal(2, CfgDeployInfoDeco.JsonDeserialize(Harness.Account(1).deployInfoDeco).CountGet(DECORATIONS.CAMP));
			Assert.False(camp.enabled);
		}

		// The tap comes after two fingers rested on the screen and lifted with no gesture, which leaves it a tap.
		[Fact]
		public void AGbadsInfoShowsItsStatsUntilClosed()
		{
			Harness.Fresh();
			BaseOpen();
			Harness.Do("pinch 600 300 200 200", "wait 0.5");
			Harness.Do("tap GBAD_IHAWK(Clone)", "click INFO", "wait 1.5");
			string screen = Commands.ScreenGet();
			Assert.Contains("mWndUnitInfo", screen);
			Assert.Contains("NAME \"I-HAWK\"", screen);
			Assert.Contains("HP \"800\"", screen);
			Harness.Do("click mWndUnitInfo/CLOSE", "wait 1.5");
			Assert.DoesNotContain("mWndUnitInfo", Commands.ScreenGet());
		}

		// One finger rests while the other slides sideways and up past its height: that turns, it never zooms the camera.
		[Fact]
		public void AFingerSlidingPastARestingOneDoesNotZoomTheCamera()
		{
			Harness.Fresh();
			BaseOpen();
			Camera cam = Camera.main;
			(float fov, float size) = (cam.fieldOfView, cam.orthographicSize);
			for (int i = 0; i <= 20; i++)
			{
				TouchPhase phase = i == 0 ? TouchPhase.Began : i == 20 ? TouchPhase.Ended : TouchPhase.Moved;
				Input.Queue(new InputState { touches = new[] { new Touch { position = new Vector2(640, 400), phase = phase },
					new Touch { fingerId = 1, position = new Vector2(620 - 10 * i, 380 + 2 * i), phase = phase } } });
				UnityHost.Step();
			}
			Harness.Do("wait 1");
			Assert.Equal((fov, size), (cam.fieldOfView, cam.orthographicSize));
		}
	}
}
