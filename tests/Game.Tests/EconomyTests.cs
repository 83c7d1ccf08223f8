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
		//--- 8. Equip slots
		[Fact]
		public void EquippingAircraftChargesTheCostDifferenceRefundsAndSavesTheSlots()
		{
			Harness.Fresh();
			Harness.SignIn();
			CfgMgrFacade.Instance.MyUpgradeProgressUpdate(CfgUpgradeInfo.VOC.AFE, 2);	// F-16 unlocked, F-15 at 4
			var (unit, _) = DefenceSetupServicesBuild();
			WndEquip wnd = unit.wnd;
			BtnSlotEquip[] options = wnd.GetComponentsInChildren<BtnSlotEquip>(true);	// Apache, F-16, F-15

			wnd.WndOpen();
			wnd.BtnGet(WndEquip.BTN.SLOT_3).SimulateClick();	// empty slot
			options[1].btnEquip.SimulateClick();	// F-16: 2000
			Assert.Equal(23000, GlobalDataGame.Instance.victoryPts);
			wnd.BtnGet(WndEquip.BTN.SLOT_1).SimulateClick();	// Apache 1000 -> F-16 2000
			options[1].btnEquip.SimulateClick();
			Assert.Equal(22000, GlobalDataGame.Instance.victoryPts);
			wnd.BtnGet(WndEquip.BTN.SLOT_2).SimulateClick();	// Apache refunded
			options[0].btnRefund.SimulateClick();
			Assert.Equal(23000, GlobalDataGame.Instance.victoryPts);

			Assert.Equal(BtnSlotEquip.STATE.LOCKED, options[2].curState);
			options[2].btnEquip.SimulateClick();	// locked: its equip button is not shown
			UnityHost.Run(0.1f);
			Assert.Equal(23000, Harness.Account(1).vp);
			Assert.Equal(new[] { 2, -1, 2 }, Json(Harness.Account(1).deployInfoOff)["mDeployInfoType"].Take(3).Select(t => (int)t));
		}

		[Fact]
		public void EquippingGbadChargesOrRefundsTheDifferenceRefusesLockedAndTooCostlyAndSavesTheSlots()
		{
			Harness.Fresh();
			Harness.SignIn();
			CfgMgrFacade.Instance.MyUpgradeProgressUpdate(CfgUpgradeInfo.VOC.AFE, 3);	// IGLA unlocked, SPYDER at 5
			var (_, gbad) = DefenceSetupServicesBuild();
			WndEquip wnd = gbad.wnd;
			BtnSlotEquip[] options = wnd.GetComponentsInChildren<BtnSlotEquip>(true);	// I-HAWK, IGLA, SPYDER

			wnd.WndOpen();
			wnd.BtnGet(WndEquip.BTN.SLOT_1).SimulateClick();	// I-HAWK 1500 -> IGLA 2500
			options[1].btnEquip.SimulateClick();
			Assert.Equal(24000, GlobalDataGame.Instance.victoryPts);
			options[0].btnEquip.SimulateClick();	// IGLA -> I-HAWK
			Assert.Equal(25000, GlobalDataGame.Instance.victoryPts);
			Assert.Equal(BtnSlotEquip.STATE.LOCKED, options[2].curState);
			options[2].btnEquip.SimulateClick();	// locked: not shown
			wnd.BtnGet(WndEquip.BTN.SLOT_3).SimulateClick();	// empty slot, too few credits for IGLA
			GlobalDataGame.Instance.MyVptUpdate(-23000);
			options[1].btnEquip.SimulateClick();
			Assert.Equal(2000, GlobalDataGame.Instance.victoryPts);
			options[0].btnEquip.SimulateClick();	// I-HAWK 1500
			UnityHost.Run(0.1f);
			Assert.Equal(500, Harness.Account(1).vp);
			Assert.Equal(new[] { 5, 5, 5, -1 }, Json(Harness.Account(1).deployInfoDef)["mDeployInfoType"].Take(4).Select(t => (int)t));
		}

		//--- 9. Vocation upgrade
		[Fact]
		public void BuyingAVocationUpgradeSpendsItsCostAndSavesTheLevelAndTooFewCreditsBuyNothing()
		{
			Harness.Fresh();
			Harness.SignIn();
			Harness.Load("SceneRTSGameDefenceSetup", 0.5f);
			WndUpgrades wnd = UnityEngine.Object.FindObjectOfType<WndUpgrades>();
			wnd.curStructureType = STRUCTURES.SERVICE_HANGAR;	// the service hangar's UPGRADE button
			wnd.WndOpen();	// first vocation: AFE, level 1

			wnd.BtnGet(WndUpgrades.BTN.UPGRADE).SimulateClick();	// level 2 costs 10000
			UnityHost.Run(0.1f);
			Assert.Equal(15000, GlobalDataGame.Instance.victoryPts);
			Assert.Equal(15000, Harness.Account(1).vp);
			Assert.Equal(2, (int)Json(Harness.Account(1).upgradeInfo)["mInfoLvls"][(int)CfgUpgradeInfo.VOC.AFE]);

			wnd.BtnGet(WndUpgrades.BTN.UPGRADE).SimulateClick();	// level 3 costs 65000
			UnityHost.Run(0.1f);
			Assert.Equal(15000, Harness.Account(1).vp);
			Assert.Equal(2, CfgMgrFacade.Instance.myCfgGame.cfgUpgradeProgress.UpgradeLvlCurGet(CfgUpgradeInfo.VOC.AFE));
			Assert.Equal(2, (int)Json(Harness.Account(1).upgradeInfo)["mInfoLvls"][(int)CfgUpgradeInfo.VOC.AFE]);
		}

		//--- 12. Level, rank, promotion
		[Fact]
		public void ExperiencePastALevelThresholdLevelsUpPromotesOnARankChangeAndIsSaved()
		{
			Harness.Fresh();
			Harness.SignIn();	// 40 XP: level 4, 2nd Lieutenant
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

		//--- helpers: the defence setup's equip windows and their service, built as the scene's art would hold them
		static (WndEquipUnit, WndEquipGBAD) DefenceSetupServicesBuild()
		{
			var unit = EquipWndBuild<WndEquipUnit, BtnSlotSelectUnit, BtnSlotEquipUnit>(STRUCTURES.AIR_CRAFT_HANGAR);
			var gbad = EquipWndBuild<WndEquipGBAD, BtnSlotSelectGBAD, BtnSlotEquipGBAD>(STRUCTURES.GBAD_DEPOT);

			var game = Make<RtsGameDefenceSetup>(null, false);
			Harness.FieldSet(game, "mStructureSpawn", Make<UnitStructureSpawn>(null, true));
			Harness.FieldSet(game, "mStructureBtns", Make<RtsGameContextStructureBtns>(null, false));
			var hud = Make<RtsHudDefenceSetup>(null, false);
			var panel = Make<HUDPanelDeployDragStructure>(null, false);
			for (int i = 0; i < 12; i++)
			{
				var slot = Make<BtnHudDeployDragStruct>(panel.transform, true, typeof(tk2dUIItem), typeof(BoxCollider)).GetComponent<BtnHudDeployDrag>();
				Harness.FieldSet(slot, "mImgUnit", Make<tk2dSprite>(slot.transform, true));
				Harness.FieldSet(slot, "mSpritePanel", Make<tk2dSprite>(slot.transform, true));
			}
			panel.gameObject.SetActive(true);
			Harness.FieldSet(hud, "mPanelUnitDeployStruct", panel);
			new ServiceDefSetupUI(Make<SceneRtsGameDefenceSetup>(null, false), game, hud, unit, gbad, Make<WndMatchMake>(null, false));
			UnityHost.Step();
			unit.SlotSelectInit(CfgMgrFacade.Instance.myCfgGame.cfgDeployInfoAtk.deployTypes);
			gbad.SlotSelectInit(CfgMgrFacade.Instance.myCfgGame.cfgDeployInfoDef.deployTypes);
			return (unit, gbad);
		}

		static TExt EquipWndBuild<TExt, TSelect, TEquip>(STRUCTURES type) where TExt : WndEquipExt where TSelect : Component where TEquip : Component
		{
			TExt ext = Make<TExt>(null, false);
			Harness.FieldSet(ext.GetComponent<WndEquip>(), "mType", type);
			for (int i = 0; i < 12; i++)
				Make<TSelect>(ext.transform, true, typeof(tk2dUIItem), typeof(BoxCollider));
			for (int i = 0; i < 3; i++)
			{
				BtnSlotEquip option = Make<TEquip>(ext.transform, false).GetComponent<BtnSlotEquip>();
				Make<NormalizedCam>(option.avatarSetup.transform, true);
				option.gameObject.SetActive(true);
				// the equip button sits in the option's available view, the refund button in its equipped view
				option.btnEquip.transform.SetParent(Harness.Field<GameObject>(option, "mAvailable").transform);
				option.btnRefund.transform.SetParent(Harness.Field<GameObject>(option, "mEquipped").transform);
			}
			ext.gameObject.SetActive(true);
			return ext;
		}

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
