/*
 * Shows an opponent's layout for scouting. LayoutLoad loads the structures and decorations, builds
 * a bounding box over the structure positions and zooms the camera to its center. Structures
 * flagged as anomalies during loading are destroyed.
 */
using System.Collections.Generic;

using UnityEngine;

public class RtsGameScout : RtsGameContextMain
{
	RtsGameContextUnitSelection mUnitSelection;
	RtsGameContextCfgDefLoadSave mLayoutLoadSave;
	RtsGameContextCfgDecoLoadSave mLayoutDecoLoadSave;
	RtsGameContextCamera mCam;

	Bounds bound;

	protected override void OnInit()
	{
		mUnitSelection = GetComponentInChildren<RtsGameContextUnitSelection>();
		mLayoutLoadSave = GetComponentInChildren<RtsGameContextCfgDefLoadSave>();
		mLayoutDecoLoadSave = GetComponentInChildren<RtsGameContextCfgDecoLoadSave>();
		mCam = GetComponentInChildren<RtsGameContextCamera>();

		// The structure layout context is itself one of the active contexts here.
		ContextsSet(new RtsGameContext[]{mUnitSelection, mLayoutLoadSave, mCam});

		mLayoutLoadSave.mOnAnomalyFound += OnLayoutAnamolyFound;
	}

	public void LayoutLoad(string jsonLayout, string jsonDeco, CfgUpgradeProgress upgradeProg, CfgDeployInfoAtk deployInfo, CfgDeployInfoDef deployInfoDef, CfgDeployInfoDeco deployInfoDeco)
	{
		mLayoutLoadSave.LayoutLoad (jsonLayout, upgradeProg, deployInfo, deployInfoDef);

		mLayoutDecoLoadSave.LayoutLoad (jsonDeco, deployInfoDeco);

		List<UnitStructure> curStructures = mUnitMgrFacade.structuresAll;

		// A new Bounds starts at the origin with zero size, so the origin is always included. For
		// example, structures at (10,0,10) and (20,0,20) give a center of (10,0,10).
		bound = new Bounds();

		for(int i = 0; i < curStructures.Count; i++)
		{
			bound.Encapsulate(curStructures[i].position);
		}

		mCam.IntroZoomOut(bound.center, 1.0f, null);
	}

	void OnLayoutAnamolyFound(UnitStructure[] structAnomalies)
	{
		for(int i = 0; i < structAnomalies.Length; i++)
		{
			structAnomalies[i].RTSObjDestroy ();
		}
	}

	/// <summary>
	/// In the editor, draws a sphere at the box center with the box diagonal as its radius.
	/// </summary>
	void OnDrawGizmos()
	{
		Gizmos.DrawWireSphere (bound.center, bound.size.magnitude);
	}
}
