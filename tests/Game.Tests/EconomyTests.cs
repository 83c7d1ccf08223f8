using System;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Spending and earning: equipping aircraft and GBAD slots, vocation upgrades, experience levels and ranks,
	// damage ratings between unit categories.
	public class EconomyTests
	{
		//--- 9. Equip slots
		static string Upgrades(int afe) { return "{\"mInfoLvls\":[1,1,1," + afe + ",1,1,1,1,1,1,1,1]}"; }

		[Fact]
		public void EquippingAircraftChargesTheCostDifferenceRefundsAndSavesTheSlots()
		{
			Harness.Fresh();
			Harness.Account(1).upgradeInfo = Upgrades(2);	// F-16 unlocked, F-15 at 4
			BaseTests.BaseOpen();
			// The options: Apache, F-16, F-15.
			Harness.Do("tap AIR_CRAFT_HANGAR(Clone)", "click EQUIP_JET", "wait 1.5",
				"click mWndEquipUnit/SLOT_3", "click mWndEquipUnit/OPT_2/mBtnEquip");	// empty slot, F-16: 2000
			Assert.Equal(23000, GlobalDataGame.Instance.victoryPts);
			Harness.Do("click mWndEquipUnit/BTN_EQUIP_DONE", "click mWndEquipUnit/SLOT_1", "click mWndEquipUnit/OPT_2/mBtnEquip");	// Apache 1000 -> F-16 2000
			Assert.Equal(22000, GlobalDataGame.Instance.victoryPts);
			Harness.Do("click mWndEquipUnit/BTN_EQUIP_DONE", "click mWndEquipUnit/SLOT_2", "click mWndEquipUnit/OPT_1/mBtnRefund");	// Apache refunded
			Assert.Equal(23000, GlobalDataGame.Instance.victoryPts);

			// locked: its equip button is not shown
			Assert.NotNull(Commands.Run("click mWndEquipUnit/OPT_3/mBtnEquip"));
			Harness.Do("click mWndEquipUnit/BACK", "click mWndEquipUnit/CLOSE", "wait 1.5");
			Assert.Equal(23000, Harness.Account(1).vp);
			Assert.Equal(new[] { 2, -1, 2 }, Json(Harness.Account(1).deployInfoOff)["mDeployInfoType"].Take(3).Select(t => (int)t));
			Assert.True(Harness.Logged("REFUND:AIR_APACHE SLOT:1"));
		}

		[Fact]
		public void EquippingGbadRefusesTooCostlyAndLockedKeepsDeployedSlotsAndSavesTheSlots()
		{
			Harness.Fresh();
			Harness.Account(1).upgradeInfo = Upgrades(3);	// IGLA unlocked, SPYDER at 5
			Harness.Account(1).vp = 2000;
			BaseTests.BaseOpen();
			// The options: I-HAWK, IGLA, SPYDER. Slots 1 and 2 hold the deployed I-HAWKs: they stay on the main page.
			Harness.Do("tap GBAD_DEPOT(Clone)", "click EQUIP_GBAD", "wait 1.5", "click mWndEquipGBAD/SLOT_1");
			Assert.NotNull(Commands.Run("click mWndEquipGBAD/OPT_1/mBtnEquip"));
			Harness.Do("click mWndEquipGBAD/SLOT_3", "click mWndEquipGBAD/OPT_2/mBtnEquip");	// empty slot, too few credits for IGLA
			Assert.Equal(2000, GlobalDataGame.Instance.victoryPts);
			Assert.Contains("Insufficient Credits", Commands.ScreenGet());
			Assert.NotNull(Commands.Run("click mWndEquipGBAD/OPT_3/mBtnEquip"));	// locked: not shown
			Harness.Do("click mWndEquipGBAD/OPT_1/mBtnEquip", "wait 0.1");	// I-HAWK 1500
			Assert.Equal(500, Harness.Account(1).vp);
			Assert.Equal(new[] { 5, 5, 5, -1 }, Json(Harness.Account(1).deployInfoDef)["mDeployInfoType"].Take(4).Select(t => (int)t));
			// the equipped slot's GBAD waits in the deploy panel
			Assert.True(Commands.ObjectsFind("mPanelUnitDeployStruct/SLOT_3").Single().GetComponent<Collider>().enabled);
		}

		[Fact]
		public void SlotsPastThePilotAndAwoLevelsAreLocked()
		{
			Harness.Fresh();
			BaseTests.BaseOpen();
			// Level 1: slots 1-3 open, 4-12 locked (no collider, their lock label says what opens them).
			foreach (string wnd in new[] { "mWndEquipUnit", "mWndEquipGBAD" })
			{
				Assert.True(Commands.ObjectsFind(wnd + "/SLOT_3").Single().GetComponent<Collider>().enabled);
				Assert.False(Commands.ObjectsFind(wnd + "/SLOT_4").Single().GetComponent<Collider>().enabled);
			}
			Assert.Equal("Unlocked by Pilot Level 2", Commands.ObjectsFind("mWndEquipUnit/SLOT_4/mLblLocked").Single().GetComponent<tk2dTextMesh>().text);
		}

		//--- 10. Vocation upgrade
		[Fact]
		public void BuyingAVocationUpgradeSpendsItsCostAndSavesTheLevelAndTooFewCreditsBuyNothing()
		{
			Harness.Fresh();
			BaseTests.BaseOpen();
			// the service hangar's UPGRADE button; first vocation: AFE, level 1
			Harness.Do("tap SERVICE_HANGAR(Clone)", "click UPGRADE", "wait 1.5");
			Assert.Contains("Next level unlocks F-16D", Commands.ScreenGet());

			Harness.Do("click mWndUpgrades/UPGRADE", "wait 0.1");	// level 2 costs 10000
			Assert.Equal(15000, GlobalDataGame.Instance.victoryPts);
			Assert.Equal(15000, Harness.Account(1).vp);
			Assert.Equal(2, (int)Json(Harness.Account(1).upgradeInfo)["mInfoLvls"][(int)CfgUpgradeInfo.VOC.AFE]);
			Assert.True(Harness.Logged("UPGRADE INFO SAVED!"));

			Harness.Do("click mWndUpgrades/UPGRADE", "wait 0.1");	// level 3 costs 65000
			Assert.Contains("Insufficient Credits", Commands.ScreenGet());
			Assert.Equal(15000, Harness.Account(1).vp);
			Assert.Equal(2, CfgMgrFacade.Instance.myCfgGame.cfgUpgradeProgress.UpgradeLvlCurGet(CfgUpgradeInfo.VOC.AFE));
			Assert.Equal(2, (int)Json(Harness.Account(1).upgradeInfo)["mInfoLvls"][(int)CfgUpgradeInfo.VOC.AFE]);

			// the second vocation, AFE(M), at level 1
			Harness.Do("click mWndUpgrades/VOC_2");
			Assert.Contains("\"Level 1/", Commands.ScreenGet());
		}

		//--- 14. Status, level, rank, promotion, tooltips
		[Fact]
		public void TheHudShowsTheRankNameLevelAndValuesAndItsLabelsTellWhatTheyAre()
		{
			Harness.Fresh();
			BaseTests.BaseOpen();
			string screen = Commands.ScreenGet();
			Assert.Contains("NAME \"2LT Player One\"", screen);
			Assert.Contains("[LVL] \"4\"", screen);
			Assert.Contains("[VP] \"25,000\"", screen);
			Assert.Contains("[MEDAL] \"20\"", screen);

			Harness.Do("click mHud/VP", "wait 1.5");
			Assert.Contains("[ToolTips] \"Credits:", Commands.ScreenGet());
			Harness.Do("tap 100 600", "wait 1.5");	// a press elsewhere hides it
			Assert.DoesNotContain("ToolTips", Commands.ScreenGet());
		}

		[Fact]
		public void ExperiencePastALevelThresholdLevelsUpPromotesOnARankChangeAndIsSaved()
		{
			Harness.Fresh();
			BaseTests.BaseOpen();	// 40 XP: level 4, 2nd Lieutenant
			GlobalDataGame gdg = GlobalDataGame.Instance;
			var levelUps = new System.Collections.Generic.List<(int, bool)>();
			gdg.mOnExpLevelUp += (lvl, promoted) => levelUps.Add((lvl, promoted));

			gdg.MyExpUpdate(22);	// 62: still level 4
			gdg.MyExpUpdate(1);	// 63: level 5, Lieutenant
			UnityHost.Run(0.1f);
			Assert.Equal(new[] { (5, true) }, levelUps);
			Assert.True(gdg.isPlayerRankPromoted);	// the base announces it on the next visit
			Assert.Equal("LTA Player One", gdg.playerInfoMine.nameWithRank);
			Assert.Equal(63, Harness.Account(1).exp);

			BaseTests.Relogin();
			Assert.Contains("You have been promoted", Commands.ScreenGet());
			Assert.False(gdg.isPlayerRankPromoted);
		}

		[Theory]
		[InlineData(-5, 1, "2LT")]
		[InlineData(9, 1, "2LT")]
		[InlineData(10, 2, "2LT")]
		[InlineData(62, 4, "2LT")]
		[InlineData(63, 5, "LTA")]
		[InlineData(250, 10, "CPT")]
		[InlineData(563, 15, "MAJ")]
		[InlineData(1000, 20, "LTC")]
		[InlineData(1563, 25, "COL")]
		[InlineData(2250, 30, "BG")]
		[InlineData(4500, 35, "MG")]
		[InlineData(99999, 35, "MG")]
		public void LevelAndRankFollowTheExperienceThresholds(int exp, int level, string rank)
		{
			var info = new PlayerInfo(1, "P", exp, 0);
			Assert.Equal(level, info.level);
			Assert.Equal(rank + " P", info.nameWithRank);
		}

		//--- 19. Damage rating between unit categories
		[Theory]
		[InlineData(UNITS.AIR_APACHE, "UNIT_LAND", 22f)]	// 20 a shot, SUPERB against land: x1.1
		[InlineData(UNITS.AIR_APACHE, "UNIT_GBAD", 22f)]
		[InlineData(UNITS.AIR_APACHE, "UNIT_AIR", 0f)]	// NO against air
		[InlineData(UNITS.AIR_APACHE, "Untagged", 20f)]	// not a unit: unchanged
		[InlineData(UNITS.AIR_F16, "UNIT_AIR", 40f)]	// 40 a shot, GOOD: x1
		[InlineData(UNITS.AIR_F15, "UNIT_STRUCTURE", 66f)]	// 60 a shot, SUPERB
		public void AHitDealsTheShotScaledByTheShootersRatingAgainstTheTargetsCategory(UNITS unit, string tag, float damage)
		{
			Harness.Fresh();
			UnitBase shooter = UnitMake(unit);
			var eval = Harness.Field<DamageEvaluator>(shooter, "mDmgEval");
			var bullet = Make<ProjectileBullet>(null, true);
			bullet.damage = CfgMgrFacade.Instance.UnitInfoAttrGet(unit).mDmgPerShot;
			eval.OnProjectileHit(new GameObject("target") { tag = tag }, bullet, Vector3.zero);
			Assert.Equal(damage, bullet.damage, 3);
		}

		[Fact]
		public void AUnitDoesNotTakeAsTargetWhatItIsRatedNoAgainst()
		{
			Harness.Fresh();
			UnitApache apache = UnitMake(UNITS.AIR_APACHE);	// rated NO against air
			apache.ProcessMsg(RTS_ENTITY_MSG.UNIT_FACADE_SET, Make<UnitMgrFacade>(null, true));
			var targetEval = Harness.Field<Func<GameObject, bool>>(apache.GetComponent<TargetRangeChk>(), "mOnTargetEval");
			Assert.False(targetEval(new GameObject("jet") { tag = "UNIT_AIR" }));
			Assert.True(targetEval(new GameObject("tank") { tag = "UNIT_LAND" }));
			Assert.False(targetEval(new GameObject("rock") { tag = "Untagged" }));	// no category: NO
		}

		//--- helpers
		// An Apache as its prefab holds it (a gun below it), of the given unit type.
		static UnitApache UnitMake(UNITS type)
		{
			UnitApache unit = Make<UnitApache>(null, false);
			Harness.FieldSet(unit, "mUnitType", type);
			Make<Shooter>(unit.gameObject.transform, true);
			unit.gameObject.SetActive(true);
			return unit;
		}

		// A GameObject carrying T, its serialized fields filled with blank placeholders as a scene's are.
		static T Make<T>(Transform parent, bool active, params Type[] more) where T : Component
		{
			var go = new GameObject(typeof(T).Name);
			go.SetActive(false);
			if (parent != null)
				go.transform.SetParent(parent);
			T c = go.AddComponent<T>();
			foreach (Type t in more)
				go.AddComponent(t);
			typeof(GameObject).Assembly.GetType("UnityEngine.Placeholders").GetMethod("Fill", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { go, 0 });
			go.SetActive(active);
			return c;
		}

		static JObject Json(string s) { return JObject.Parse(s); }
	}
}
