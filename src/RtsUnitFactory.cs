/*
 * Builds units from prefabs indexed by UNITS value, then sets the faction and activates the
 * instance. UnitSetup applies config attributes, and UnitProjectileSetup sends shooter init
 * messages with projectiles from the ProjectileCollection found at Awake.
 */
using UnityEngine;

public class RtsUnitFactory : MonoBehaviour {


	[HeadingCustom("Prefabs", 15)]
	[SerializeField] [EnumArrayMap(typeof(UNITS))] 
	private UnitBase[]           mUnitPrefabs;

	[SerializeField] private bool                       mSetupAttrFromCfg     = true;

	private ProjectileCollection mProjCollection;

	private void Awake(){
		mProjCollection  = GameObject.FindObjectOfType<ProjectileCollection>();
	}

	public UnitBase Create(UNITS unitType, CfgUnitInfo.Attr attr, FACTION faction, Vector3 startPos){
		int i       = (int)unitType;

		if(mUnitPrefabs[i] == null){
			Debug.LogError(unitType + " UNIT PREFAB NOT SET");
			return null;
		}

		UnitBase unit = null;

		unit         = GameObject.Instantiate(mUnitPrefabs[i], startPos, Quaternion.identity);
		unit.faction = faction;
		// Activated before setup, even if the prefab was saved inactive.
		unit.gameObject.SetActive(true);

		UnitSetup(unit, attr);

		return unit;
	}

	public void UnitSetup(UnitBase unit, CfgUnitInfo.Attr attr){
		// NONE units skip both attribute and projectile setup; unlike structures, attr is passed
		// on without being compared to a default.
		if(unit.unitType == UNITS.NONE){return;}

		//Variables
		if(mSetupAttrFromCfg){
			unit.UnitAttrInit(attr);
		}

		UnitProjectileSetup(unit);
	}

	private void UnitProjectileSetup(UnitBase unit){
		if(mProjCollection == null){return;}

		switch(unit.unitType){
			case UNITS.AIR_APACHE:
				unit.ProcessMsg(RTS_ENTITY_MSG.SHOOTER_INIT_PRI, mProjCollection.ProjectileGet(PROJECTILES.BULLET_TRACER));
			break;
			case UNITS.AIR_F15:
				unit.ProcessMsg(RTS_ENTITY_MSG.SHOOTER_INIT_PRI, mProjCollection.ProjectileGet(PROJECTILES.BOMB));
				unit.ProcessMsg(RTS_ENTITY_MSG.SHOOTER_INIT_SEC, mProjCollection.ProjectileGet(PROJECTILES.MISSLE_HOMING));
			break;
			case UNITS.AIR_F16:
				unit.ProcessMsg(RTS_ENTITY_MSG.SHOOTER_INIT_PRI, mProjCollection.ProjectileGet(PROJECTILES.MISSLE_HOMING));
			break;
			// Any type not listed gets a homing missile as its primary, so when a collection
			// exists every unit type other than NONE receives a primary weapon; F15 alone also
			// gets a secondary.
			default:
				unit.ProcessMsg(RTS_ENTITY_MSG.SHOOTER_INIT_PRI, mProjCollection.ProjectileGet(PROJECTILES.MISSLE_HOMING));
			break;
		}
	}
}
