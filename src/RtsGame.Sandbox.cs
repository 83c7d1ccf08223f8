/*
 * Sandbox mode that lets the player act as attacker or defender. OnInit finds the child contexts
 * and calls FactionUpdate, which picks the active context set from the unit manager's
 * isPlayerOffense. curSelectedUnitTypeAtk writes the chosen type to both the attack context and
 * the click-deploy context. FactionUpdate needs to be called again whenever the player's faction
 * changes.
 */
using UnityEngine;

public class RtsGameSandbox : RtsGameContextMain
{
	[SerializeField] DropZoneBound mDropZone;

	RtsGameContextMultiplayerAtk mGameContextAtk;
	RtsGameContextMultiplayerDef mGameContextDef;

	RtsGameContextUnitSelection mUnitSelection;

	RtsGameContextUnitPlacement mUnitPlacement;

	RtsGameContextStructurePlacement mStructurePlacement;

	RtsGameContextUnitDeployDragDrop mUnitCreateDragDrop;

	RtsGameContextUnitDeployClick mUnitDeployClick;

	RtsGameContextStructureBtns mStructureBtns;

	RtsGameContextCamera mGameCam;

	public UNITS curSelectedUnitTypeAtk
	{
		get{ return mGameContextAtk.curSelectedUnitType; }
		set
		{
			mGameContextAtk.curSelectedUnitType = value;

			mUnitDeployClick.curSelectedUnitType = value;
		}
	}

	public STRUCTURES curSelectedStructTypeDef
	{
		set
		{
			mUnitCreateDragDrop.curStructureType = value;
		}
	}

	protected override void OnInit()
	{
		mGameContextAtk = GetComponentInChildren<RtsGameContextMultiplayerAtk>();
		mUnitSelection = GetComponentInChildren<RtsGameContextUnitSelection>();
		mUnitCreateDragDrop = GetComponentInChildren<RtsGameContextUnitDeployDragDrop>();
		mUnitDeployClick = GetComponentInChildren<RtsGameContextUnitDeployClick>();
		mGameContextDef = GetComponentInChildren<RtsGameContextMultiplayerDef>();
		mStructurePlacement = GetComponentInChildren<RtsGameContextStructurePlacement>();
		mUnitPlacement =  GetComponentInChildren<RtsGameContextUnitPlacement>();
		mStructureBtns = GetComponentInChildren<RtsGameContextStructureBtns>();
		mGameCam = GetComponentInChildren<RtsGameContextCamera>();

		FactionUpdate ();
	}

	/// <summary>
	/// Clears the selection first. Offense gets the attack, click-deploy and camera contexts, and
	/// otherwise the defense editing contexts are used.
	/// </summary>
	public void FactionUpdate()
	{
		mUnitSelection.UnitSelectClear();

		if(mUnitMgrFacade.isPlayerOffense)
		{
			ContextsSet(new RtsGameContext[]{mGameContextAtk, mUnitDeployClick, mGameCam});
		}
		else
		{
			ContextsSet(new RtsGameContext[]{mUnitSelection, mUnitCreateDragDrop, mStructurePlacement, mStructureBtns, mUnitPlacement, mGameContextDef, mGameCam});
		}
	}
}
