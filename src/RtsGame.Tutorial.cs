/*
 * Tutorial version of defense building. It registers the selection, drag-deploy, placement,
 * structure-button and camera contexts, and forwards button-click and structure-deploy
 * subscriptions to the child contexts. Start zooms the camera out toward the serialized look
 * reference.
 */
using System;

using UnityEngine;

public class RtsGameTutorial : RtsGameContextMain
{
	/// <summary>
	/// Subscribers attach directly to the child context's event, so subscribe only after OnInit.
	/// </summary>
	public event Action<AbstractRTSObject, PanelStructureInfo.BTN> OnBtnStructureClicked
	{
		add{ mStructureBtns.mOnBtnClicked += value; }
		remove{ mStructureBtns.mOnBtnClicked -= value; }
	}

	public event Action<UnitStructure> OnStructureDeployed
	{
		add{ mUnitCreateDragDrop.mOnDeploy += value; }
		remove{ mUnitCreateDragDrop.mOnDeploy -= value; }
	}

	RtsGameContextCamera mGameCam;

	RtsGameContextUnitSelection mUnitSelection;

	RtsGameContextUnitPlacement mUnitPlacement;

	RtsGameContextStructurePlacement mStructurePlacement;

	RtsGameContextUnitDeployDragDrop mUnitCreateDragDrop;

	RtsGameContextStructureBtns mStructureBtns;

	[SerializeField] Transform mStartLookRef;

	protected override void OnInit()
	{
		mUnitSelection = GetComponentInChildren<RtsGameContextUnitSelection>();
		mStructurePlacement = GetComponentInChildren<RtsGameContextStructurePlacement>();
		mUnitPlacement =  GetComponentInChildren<RtsGameContextUnitPlacement>();
		mStructureBtns = GetComponentInChildren<RtsGameContextStructureBtns>();
		mUnitCreateDragDrop = GetComponentInChildren<RtsGameContextUnitDeployDragDrop>();
		mGameCam = GetComponentInChildren<RtsGameContextCamera>();

		ContextsSet(new RtsGameContext[]{mUnitSelection, mUnitCreateDragDrop, mStructurePlacement, mStructureBtns, mUnitPlacement, mGameCam});
	}

	/// <summary>
	/// Virtual so derived tutorial steps can replace the opening zoom. mStartLookRef must be
	/// assigned in the inspector.
	/// </summary>
	protected virtual void Start()
	{
		mGameCam.IntroZoomOut(mStartLookRef.position, 1.0f, null);
	}
}
