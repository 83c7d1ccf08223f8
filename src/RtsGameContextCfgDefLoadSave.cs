/*
 * Saves and restores the defense structure layout. The save path mirrors the decoration one: a
 * placeability check, then a snapshot of all structures. Loading first fills any null input with
 * its default. It then creates each listed structure with stats looked up for the upgrade
 * progress, and sends each structure that progress and the attack unit counts. Finally,
 * LayoutAnomalyEval compares the resulting structures with the deployment map and reports any
 * mismatches through mOnAnomalyFound.
 */
using System.Collections.Generic;
using UnityEngine;


using Newtonsoft.Json;

public class RtsGameContextCfgDefLoadSave : RtsGameContext {
    /// <summary>
    /// Raised at most once per load, and only when at least one anomalous structure is found.
    /// </summary>
    public event System.Action<UnitStructure[]> mOnAnomalyFound;

    public RtsGameContextCfgDefLoadSave() {
    }
    //===========================================
    //	func
    //===========================================
    public string CfgDefenseGetJson() {
        CfgDefenseLayout cfg = CfgDefenseGet();
        return (cfg != null) ? cfg.JsonSerialize(Formatting.None) : null;
    }

    public CfgDefenseLayout CfgDefenseGet() {
        object oRes = mParentEntity.ProcessMsg(RtsGameContextMain.MSG.IS_STRUCTURE_PLACEABLE);
        // No reply from any context counts as placeable.
        bool bPlaceable = (oRes == null) ? true : (bool)oRes;
        if (!bPlaceable) {
            Notifier.Instance.Show("Structure is not placeable.", Color.red); 
            return null;
        }

        CfgDefenseLayout nRes = new CfgDefenseLayout();
        foreach (var cur in mUnitMgrFacade.structuresAll) {
            nRes.StructureAdd(cur.type, cur.position, cur.transform.rotation.eulerAngles);    
        }
        return nRes;
    }

    public void LayoutLoad(CfgDefenseLayout cfg, CfgUpgradeProgress upgradeProgress, CfgDeployInfoAtk deployInfo, CfgDeployInfoDef deployInfoDef) {
        // Null arguments fall back to the shared defaults, so callers may pass null for any of the
        // three.
        if (upgradeProgress == null) {
            upgradeProgress = CfgUpgradeProgress.defaultProgress;
        }

        if (deployInfo == null) {
            deployInfo = CfgDeployInfoAtk.defaultInfo;
        }

        if(deployInfoDef == null){
            deployInfoDef = CfgDeployInfoDef.defaultInfo;
        }

        // The same unitsCount array is sent to every created structure.
        int[] unitSpawnCount = deployInfo.unitsCount;

    CfgMgrFacade cfgMgr = CfgMgrFacade.Instance;
        for (int i = 0; i < cfg.structureList.Count; ++i) {
            CfgDefenseLayout.AttrStructure cur = cfg.structureList[i];
            
            // Stats come from the config manager for this type at the given upgrade progress,
            // before the structure is created with them.
            CfgUnitInfo.Attr attr = cfgMgr.StructureInfoAttrGet(cur.mType, upgradeProgress);
            UnitStructure add = mUnitMgrFacade.StructureCreate(cur.mType, attr, cur.mPos.ToVector3(), cur.mRot.ToVector3());

            //upgradeProgress
            add.ProcessMsg(RTS_ENTITY_MSG.UNIT_UP_PROG_STRUCTURE_SPAWN, upgradeProgress);

            //deployed units are set here
            add.ProcessMsg(RTS_ENTITY_MSG.STRUCTURE_SPAWN_UNIT_COUNT_SET, unitSpawnCount);
        }

        // Runs after all structures are created, so it checks the whole structuresAll list.
        LayoutAnomalyEval(deployInfoDef.deployInfoMaps);
    }

    public void LayoutLoad(string jsonCfg, CfgUpgradeProgress upgradeProgress, CfgDeployInfoAtk deployInfo, CfgDeployInfoDef deployInfoDef) {
        CfgDefenseLayout cfg = JsonCfg<CfgDefenseLayout>.JsonDeserialize(jsonCfg);
        // Invalid or empty JSON falls back to the default defense layout string from the config
        // manager.
        if (cfg == null) {
            cfg = JsonCfg<CfgDefenseLayout>.JsonDeserialize(CfgMgrFacade.Instance.cfgJsonDefenseLayoutDefault);
        }

        LayoutLoad(cfg, upgradeProgress, deployInfo, deployInfoDef);
    }

	//===========================================
	//	RtsGameContext
	//===========================================
    public override void InputProcessGame(InputContext<RTSInputContext> inputContext)
    {
    }

    public override void InputProcessUI(InputContext<RTSInputContext> inputContext)
    {
    }

    /// <summary>
    /// Values in GbadDeployedMaps are compared with each structure's index in the structuresAll
    /// snapshot. For example, with maps {3,5}, a structure at index 4 whose type is not in the
    /// exempt list is reported.
    /// </summary>
    void LayoutAnomalyEval(int[] GbadDeployedMaps) {
        UnitStructure[] ss = mUnitMgrFacade.structuresAll.ToArray();
        List<UnitStructure> anomals = new List<UnitStructure>();
        for (int i = 0; i < ss.Length; ++i) {
            STRUCTURES sType = ss[i].type;        
            // These five types are never reported as anomalies.
            if (    sType == STRUCTURES.COMMAND_CENTER || 
                    sType == STRUCTURES.AIR_CRAFT_HANGAR || 
                    sType == STRUCTURES.GBAD_DEPOT || 
                    sType == STRUCTURES.GROUND_CONTROL_STATION || 
                    sType == STRUCTURES.SERVICE_HANGAR) {
                continue;
            }

            bool isDeployd = false;
            for (int j = 0; j < GbadDeployedMaps.Length; ++j) {
                // Linear search of the map for index i.
                if (GbadDeployedMaps[j] == i) {
                    isDeployd = true;
                    break;
                }
            }

            if (!isDeployd) {
                print("FOUND ANAMOLY!:" + i);
                anomals.Add(ss[i]);
            }
        }

        if (anomals.Count > 0 && mOnAnomalyFound != null) {
            mOnAnomalyFound(anomals.ToArray());
        }
    }
}
