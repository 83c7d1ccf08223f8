using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using END = RtsGameMissionBase.GAME_END;

namespace Game.Tests
{
	// Job 22 (part): the scoring of Rapid Refuel, Spot the Enemy, Spot the Difference and Armament. Each mission's own
	// scene is loaded for a signed-in player; its blank art cannot play the briefing, so the tests feed the game what
	// the art would report (radar hits, defect hits, the plane at the boom), let the game's own countdown end it, and
	// enter the result state as the mission's state machine does, reading the VP credited.
	public class Mission2Tests
	{
		const BindingFlags ANY = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		[Fact]
		public void SpotTheEnemyScoresEnemyHitsLessAllyHitsAndPays50VpAPoint()
		{
			RtsGameSpotTheEnemy game = Mission<RtsGameSpotTheEnemy>("SceneSpotTheEnemy");
			object radar = Harness.Field<object>(game, "mRadar");
			foreach (string hit in new[] { "mOnTargetDispatched", "mOnTargetDispatched", "mOnTargetDispatchedFriend", "mOnTargetDispatched" })
				Raise(radar, hit, new object[] { null });
			Assert.Equal(2, game.score);
			Assert.Equal(END.SUCCESS, TimeOut(game));
			Assert.Equal(100, VpOnSuccess());
		}

		[Fact]
		public void SpotTheEnemyScoreStopsAtZeroAndNoScoreAtTimeOutFails()
		{
			RtsGameSpotTheEnemy game = Mission<RtsGameSpotTheEnemy>("SceneSpotTheEnemy");
			object radar = Harness.Field<object>(game, "mRadar");
			Raise(radar, "mOnTargetDispatched", new object[] { null });
			Raise(radar, "mOnTargetDispatchedFriend", new object[] { null });
			Raise(radar, "mOnTargetDispatchedFriend", new object[] { null });
			Assert.Equal(0, game.score);
			Assert.Equal(END.FAIL, TimeOut(game));
		}

		[Fact]
		public void SpotTheDifferenceScoresHitsLessMissesAndPaysTheAllFoundBonus()
		{
			RtsGameSpotTheDiff game = Mission<RtsGameSpotTheDiff>("SceneSpotTheDifference");
			object mgr = Harness.Field<object>(game, "mItmDiffMgr");
			RtsGameMissionBase.GAME_END? end = null;
			game.mOnGameEnd += e => end = e;
			foreach (ItmDiff.STATUS s in new[] { ItmDiff.STATUS.HIT, ItmDiff.STATUS.HIT, ItmDiff.STATUS.INVALID, ItmDiff.STATUS.ALL_FOUND })
				Raise(mgr, "OnItmFound", s, Vector2.zero, "");
			Raise(mgr, "OnItmAllDone");
			Assert.Equal(END.SUCCESS, end);
			Assert.Equal((2, 3), (game.score, game.itmFound));
			Assert.Equal(2 * 30 + 300, VpOnSuccess());
		}

		[Fact]
		public void SpotTheDifferenceMissAtZeroStaysZeroAndNothingFoundAtTimeOutFails()
		{
			RtsGameSpotTheDiff game = Mission<RtsGameSpotTheDiff>("SceneSpotTheDifference");
			Raise(Harness.Field<object>(game, "mItmDiffMgr"), "OnItmFound", ItmDiff.STATUS.INVALID, Vector2.zero, "");
			Assert.Equal(0, game.score);
			Assert.Equal(END.FAIL, TimeOut(game));
		}

		[Fact]
		public void SpotTheDifferenceDefectsCountOnceAndFoundModelsAreSkippedUntilNoneRemain()
		{
			Harness.Fresh();
			ItmDiffCollection models = Models(2, 2);
			ItmDiff first = models.ItmNxtGet();
			Rigidbody[] defects = first.GetComponentsInChildren<Rigidbody>(true);
			Assert.Equal(ItmDiff.STATUS.INVALID, first.HitTestEval(new GameObject("Stray").AddComponent<Rigidbody>()));
			Assert.Equal(ItmDiff.STATUS.HIT, first.HitTestEval(defects[0]));
			Assert.Equal(ItmDiff.STATUS.FOUNDED, first.HitTestEval(defects[0]));
			Assert.Equal(ItmDiff.STATUS.ALL_FOUND, first.HitTestEval(defects[1]));
			ItmDiff second = models.ItmNxtGet();
			Assert.NotSame(first, second);
			Assert.Same(second, models.ItmNxtGet());
			Assert.Equal(1, models.itmRemaining);
			foreach (Rigidbody d in second.GetComponentsInChildren<Rigidbody>(true))
				second.HitTestEval(d);
			Assert.Null(models.ItmNxtGet());
			Assert.Equal(0, models.itmRemaining);
		}

		[Fact]
		public void RapidRefuelCountsAPlaneHeldAtTheBoomFiveSecondsAndPays100VpAPlane()
		{
			RtsGameMission4 game = Refuel(out Transform plane, out Transform boom);
			plane.position = boom.position;
			UnityHost.Run(5.5f);
			Assert.Equal(1, game.refueledCnt);
			Assert.Equal(END.SUCCESS, TimeOut(game));
			Assert.Equal(100, VpOnSuccess());
		}

		[Fact]
		public void RapidRefuelDriftingOutOfRangeRestartsTheCountAndNoPlaneAtTimeOutFails()
		{
			RtsGameMission4 game = Refuel(out Transform plane, out Transform boom);
			foreach (float secs in new[] { 4f, 4f })
			{
				plane.position = boom.position;
				UnityHost.Run(secs);
				plane.position = boom.position + new Vector3(0f, 101f, 0f);
				UnityHost.Run(0.1f);
			}
			Assert.Equal(0, game.refueledCnt);
			Assert.Equal(END.FAIL, TimeOut(game));
		}

		[Fact]
		public void ArmamentRightLoadoutCountsAndPays100VpAJet()
		{
			RtsGameArmament game = Armament("[\"MISSLE_2\",\"MISSLE_3\"]", out DropItmArmament[] slots);
			Drop(slots[0], ARMAMENT.MISSLE_2);
			Drop(slots[1], ARMAMENT.MISSLE_3);
			RtsHudArmament hud = Harness.Field<RtsHudArmament>(UnityEngine.Object.FindObjectOfType<SceneRtsGameArmament>(), "mHudArm");
			hud.dropSlotShow = true;	// as the scene shows a jet's slots and Done button when the jet is in
			Harness.Field<tk2dUIItem>(hud, "mBtnDone").SimulateClick();
			Assert.Equal(1, game.correctCount);
			Assert.Equal("Score:1", Harness.Field<tk2dTextMesh>(hud, "mLblScore").text);
			Assert.Equal(END.SUCCESS, TimeOut(game));
			Assert.Equal(100, VpOnSuccess());
		}

		[Fact]
		public void ArmamentSlotsRefuseWhatTheirMaskBarsAndAWrongLoadoutShowsTheRightOneAndFailsAtTimeOut()
		{
			// The loadout asks MISSLE_4 of a slot that takes only MISSLE_1/2: the config's check makes it NONE.
			RtsGameArmament game = Armament("[\"MISSLE_4\",\"MISSLE_3\"]", out DropItmArmament[] slots);
			Assert.False(slots[0].OnDropEval(DragItm(ARMAMENT.MISSLE_3)));
			Drop(slots[0], ARMAMENT.MISSLE_1);
			Drop(slots[1], ARMAMENT.MISSLE_3);
			Assert.False(game.ArmamentEval());
			Assert.Equal(new[] { ARMAMENT.NONE, ARMAMENT.MISSLE_3 }, slots.Select(s => s.type));
			Assert.Equal(0, game.correctCount);
			Assert.Equal(END.FAIL, TimeOut(game));
		}

		//--- helpers
		// A signed-in player in the mission's scene, past its fade-in; returns the scene's game.
		static T Mission<T>(string scene) where T : RtsGameMissionBase
		{
			Harness.Fresh();
			Harness.SignIn();
			Harness.Load(scene, 1f);
			Assert.Equal(scene, Application.loadedLevelName);
			return UnityEngine.Object.FindObjectOfType<T>();
		}

		// The mission's countdown, as the game state sets it, run out; gives the end the game reports.
		static END? TimeOut(RtsGameMissionBase game)
		{
			END? end = null;
			game.mOnGameEnd += e => end = e;
			game.timer.TimerSet(1);
			UnityHost.Run(1.5f);
			return end;
		}

		// Enters a state of the scene's mission state machine (as SceneRtsGameMissionBase's state routines do).
		static void StateEnter(string state)
		{
			SceneRtsGameMissionBase scene = UnityEngine.Object.FindObjectOfType<SceneRtsGameMissionBase>();
			Type st = typeof(SceneRtsGameMissionBase).GetNestedType("STATE", BindingFlags.NonPublic);
			scene.GetType().GetMethod("OnStateEnter", ANY).Invoke(scene, new[] { Enum.Parse(st, state) });
		}

		static int VpOnSuccess()
		{
			int vp = GlobalDataGame.Instance.victoryPts;
			StateEnter("StateSuccess");
			return GlobalDataGame.Instance.victoryPts - vp;
		}

		// Rapid Refuel's scene in the game state, its plane and boom carrying the movers the scene's objects carry.
		static RtsGameMission4 Refuel(out Transform plane, out Transform boom)
		{
			RtsGameMission4 game = Mission<RtsGameMission4>("SceneRapidRefuel");
			Component unit = Harness.Field<Component>(game, "mUnit"), boomC = Harness.Field<Component>(game, "mBoom");
			unit.gameObject.AddComponent<TransformMoveClamp>();
			unit.gameObject.AddComponent<RotateForce>();
			boomC.gameObject.AddComponent<TransformMoveClamp>();
			boomC.gameObject.AddComponent<RandForce>();
			UnityHost.Message(unit, "Awake");
			UnityHost.Message(boomC, "Awake");
			UnityHost.Message(game, "Start");
			StateEnter("StateGame");
			plane = unit.transform;
			boom = boomC.transform;
			return game;
		}

		// Armament's scene with what its data holds: the loadout config (one loadout of the given types; slot 0
		// takes MISSLE_1/2, slot 1 MISSLE_3) and a jet with two slots.
		static RtsGameArmament Armament(string types, out DropItmArmament[] slots)
		{
			RtsGameArmament game = Mission<RtsGameArmament>("SceneRtsGameArmament");
			JetPlaneContainer jets = Harness.Field<JetPlaneContainer>(game, "mJetContainer");
			GameObject jet = Inactive("Jet", jets.transform);
			slots = new[] { Slot(jet.transform), Slot(jet.transform) };
			Harness.FieldSet(jet.AddComponent<JetPlane>(), "mDropSlots", slots);
			jet.SetActive(true);
			UnityHost.Message(jets, "Awake");
			string cfg = "{\"cfgs\":[{\"name\":\"Strike\",\"types\":" + types + "}],\"slots\":[[\"MISSLE_1\",\"MISSLE_2\"],[\"MISSLE_3\"]]}";
			Harness.FieldSet(game, "mCfgJson", new TextAsset(cfg));
			// Its HUD: an RtsHudArmament with the buttons and labels its art holds.
			GameObject hudGo = Inactive("Hud", null);
			RtsHudArmament hud = hudGo.AddComponent<RtsHudArmament>();
			foreach (string f in new[] { "mBtnEnd", "mBtnDone", "mBtnNxt" })
				Harness.FieldSet(hud, f, new GameObject(f).AddComponent<tk2dUIItem>());
			foreach (string f in new[] { "mLblScore", "mLblFps", "mLblTimerCountdown", "mLblTimeHeading" })
				Harness.FieldSet(hud, f, new GameObject(f).AddComponent<tk2dTextMesh>());
			Harness.FieldSet(hud, "mCamUI", new GameObject("CamUI").AddComponent<tk2dCamera>());
			Harness.FieldSet(hud, "mDropSlotContainer", new GameObject("DropSlots"));
			hudGo.SetActive(true);
			SceneRtsGameArmament scene = UnityEngine.Object.FindObjectOfType<SceneRtsGameArmament>();
			Harness.FieldSet(scene, "mHud", hud);
			UnityHost.Message(scene, "Awake");
			UnityHost.Message(game, "Start");
			return game;
		}

		// Spot the Difference's models as its scene holds them: each a model with defects (bodies to hit).
		static ItmDiffCollection Models(int models, int defects)
		{
			GameObject go = Inactive("Models", null);
			for (int m = 0; m < models; m++)
			{
				GameObject model = Inactive("Model" + m, go.transform);
				GameObject box = new GameObject("Defects");
				box.transform.parent = model.transform;
				for (int d = 0; d < defects; d++)
				{
					GameObject defect = new GameObject("Defect" + d);
					defect.transform.parent = box.transform;
					defect.AddComponent<Rigidbody>();
					Harness.FieldSet(defect.AddComponent<ItmAttr>(), "mRends", new Renderer[0]);
				}
				ItmDiff diff = model.AddComponent<ItmDiff>();
				Harness.FieldSet(diff, "mItmContainer", box.transform);
				Harness.FieldSet(diff, "mRotates", new TrackBallRotate[0]);
			}
			ItmDiffCollection c = go.AddComponent<ItmDiffCollection>();
			go.SetActive(true);
			return c;
		}

		static ArmamentCollection sMeshes;
		static ArmamentCollection Meshes()
		{
			if (sMeshes == null)
			{
				sMeshes = new GameObject("Meshes").AddComponent<ArmamentCollection>();
				Harness.FieldSet(sMeshes, "mMeshes", Enumerable.Range(0, 4).Select(i => new Mesh()).ToArray());
			}
			return sMeshes;
		}

		static DropItmArmament Slot(Transform jet)
		{
			GameObject go = Inactive("Slot", jet);
			go.AddComponent<BoxCollider>();
			DropItmArmament slot = go.AddComponent<DropItmArmament>();
			Harness.FieldSet(slot, "mArmamentColl", Meshes());
			Harness.FieldSet(slot, "mMeshFilter", new GameObject("Mesh").AddComponent<MeshFilter>());
			Harness.FieldSet(slot, "mMeshHint", new GameObject("Hint").AddComponent<MeshFilter>());
			go.SetActive(true);
			return slot;
		}

		static DragItmArmament DragItm(ARMAMENT type)
		{
			GameObject go = Inactive(type.ToString(), null);
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>();
			go.AddComponent<BoxCollider>();
			DragItmArmament itm = go.AddComponent<DragItmArmament>();
			Harness.FieldSet(itm, "mType", type);
			Harness.FieldSet(itm, "mArmamentColl", Meshes());
			Harness.FieldSet(itm, "mTransRef", new GameObject("Ref").transform);
			Harness.FieldSet(itm, "mMeshFilterDisplay", new GameObject("Display").AddComponent<MeshFilter>());
			go.SetActive(true);
			return itm;
		}

		// A weapon dropped on a slot as DragDropFacade does once the slot accepts it.
		static void Drop(DropItmArmament slot, ARMAMENT type)
		{
			DragItmArmament itm = DragItm(type);
			Assert.True(slot.OnDropEval(itm));
			itm.OnDropped(slot);
			slot.OnDropped(itm);
		}

		static GameObject Inactive(string name, Transform parent)
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			go.transform.parent = parent;
			return go;
		}

		// Raises an event of a part the scene's art drives, each listener in turn; a listener that draws on
		// missing art fails alone, logged, as an engine callback would.
		static void Raise(object obj, string evt, params object[] args)
		{
			Delegate d = Harness.Field<Delegate>(obj, evt);
			foreach (Delegate l in d.GetInvocationList())
				try { l.DynamicInvoke(args); }
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}
	}
}
