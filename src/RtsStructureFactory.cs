/*
 * Builds structures from prefabs indexed by STRUCTURES value. StructureCreate instantiates one and
 * sets its faction, its rotation and the player's faction. StructureSetup then applies config
 * attributes, and ProjectileSetup gives the three GBAD types their primary projectile from the
 * ProjectileCollection found at Awake.
 */
using UnityEngine;
using System;

public class RtsStructureFactory : MonoBehaviour {

	[SerializeField] [EnumArrayMap(typeof(STRUCTURES))] 
	private UnitStructure[]      mStructurePrefabs;
	private ProjectileCollection mProjCollection;

	[SerializeField]
	private bool    mSetupAttrFromCfg = true;

	private void Awake(){
		mProjCollection  = GameObject.FindObjectOfType<ProjectileCollection>();
	}

	public UnitStructure StructureCreate(STRUCTURES type, CfgUnitInfo.Attr attr, FACTION structFaction, Vector3 startPos, Vector3 rot, FACTION playerFaction){
		int i       = (int)type;

		if(mStructurePrefabs[i] == null){
			Debug.LogError(type + " STRUCTURE PREFAB NOT SET");
			return null;
		}

		UnitStructure structure = null;

		structure         = GameObject.Instantiate(mStructurePrefabs[i], startPos, Quaternion.identity);
		structure.faction = structFaction;
		structure.transform.rotation = Quaternion.Euler(rot);
		structure.OnFactionPlayerSet(playerFaction);

		StructureSetup(structure, attr);

		return structure;
	}

	public void StructureSetup(UnitStructure structure, CfgUnitInfo.Attr attr){
		// Attributes are applied only when mSetupAttrFromCfg is on, the type is not NONE, and attr
		// differs from a newly constructed Attr; otherwise AttrInit is not called and the instance
		// keeps the prefab's values.
		if(mSetupAttrFromCfg && structure.type != STRUCTURES.NONE){
			if(!attr.Equals((new CfgUnitInfo.Attr()))){
				structure.AttrInit(attr);
			}
		}

		// Runs even when the attribute step was skipped.
		ProjectileSetup(structure);
	}

	private void ProjectileSetup(UnitStructure structure){
		if(mProjCollection == null){return;}

		switch(structure.type){
		case STRUCTURES.GBAD_IGLA:
			structure.ProcessMsg(RTS_ENTITY_MSG.SHOOTER_INIT_PRI, mProjCollection.ProjectileGet(PROJECTILES.MISSLE_HOMING_SMALL));
			break;
		case STRUCTURES.GBAD_IHAWK:
			structure.ProcessMsg(RTS_ENTITY_MSG.SHOOTER_INIT_PRI, mProjCollection.ProjectileGet(PROJECTILES.MISSLE_IHAWK));
			break;
		case STRUCTURES.GBAD_SPYDER:
			structure.ProcessMsg(RTS_ENTITY_MSG.SHOOTER_INIT_PRI, mProjCollection.ProjectileGet(PROJECTILES.MISSLE_SPYDER));
			break;
		}
	}
}
