/*
 * Drives editing of the player's defense layout. OnInit finds the child contexts, registers them
 * with ContextsSet, builds the deploy-slot tracker and hooks the facade and decoration events.
 * Several public events forward add and remove straight to a child context's event. The currently
 * selected object is tracked from ON_RTS_OBJ_SELECTED and ON_RTS_OBJ_DESELECTED messages and is
 * used by RtsObjSelectedRemove. Decoration placement is a mode: DecoDeployTypeSet switches off
 * selection, structure buttons and drag deploy, and DecoDeployDone turns them back on after a
 * successful place or a cancel. Layouts are loaded and saved as JSON through the two load/save
 * contexts.
 */
using System;

using UnityEngine;

public class RtsGameDefenceSetup : RtsGameContextMain
{
	public event Action mOnStructurePlaced;

	public event Action<AbstractRTSObject> mOnAbstractObjectSelected;

	/// <summary>
	/// Subscribers attach directly to the child context's event, so these forwarding events work
	/// only after OnInit has assigned the contexts.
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

	public event System.Action mOnDecoPlaced;

	public event Action<RtsObjectDeco> mOnDecoRemoved;

	public event Action<RtsObjectDeco> OnDecoDeployed
	{
		add{ mDecoDeploy.mOnDeployed += value; }
		remove{ mDecoDeploy.mOnDeployed -= value; }
	}

	public event Action<int> OnVpCollect
	{
		add{ mStructureBtns.OnVpCollect += value; }
		remove{ mStructureBtns.OnVpCollect -= value; }
	}

	public event Action<UnitStructure[]> OnLayoutAnomalyFound
	{
		add{ mLayoutLoadSave.mOnAnomalyFound += value; }
		remove{ mLayoutLoadSave.mOnAnomalyFound -= value; }
	}

	RtsGameContextCfgDefLoadSave mLayoutLoadSave;
	RtsGameContextCfgDecoLoadSave mLayoutDecoLoadSave;
	RtsGameContextUnitSelection mUnitSelection;
	RtsGameContextUnitPlacement mUnitPlacement;
	RtsGameContextStructurePlacement mStructurePlacement;
	RtsGameContextUnitDeployDragDrop mUnitCreateDragDrop;
	RtsGameContextDecoDeploy mDecoDeploy;
	RtsGameContextStructureBtns mStructureBtns;
	RtsGameContextCamera mGameCam;

	/// <summary>
	/// Set by a select message, and cleared by a deselect message and by RtsObjSelectedRemove.
	/// </summary>
	AbstractRTSObject mCurSelectedObj;

	public STRUCTURES curSelectedStructTypeDef
	{
		set
		{
			mUnitCreateDragDrop.curStructureType = value;
		}
	}

	/// <summary>
	/// Created in OnInit with DEPLOY_SLOT_MAX slots over the unit manager facade.
	/// </summary>
	StuctureDeploySlotDef mDeploySlot;
	public StuctureDeploySlotDef deploySlotDef
	{
		get{ return mDeploySlot; }
	}

	public Vector3 btnResourceCollectVpPos
	{
		get{ return mStructureBtns.btnResourceCollectVpPos; }
	}

	public RtsGameContextCamera contextCam
	{
		get{ return mGameCam; }
	}

	UnitStructureSpawn mStructureSpawn;

	/// <summary>
	/// Makes the intro zoom run only for the first command center created, even across later layout
	/// loads.
	/// </summary>
	bool mIntroZoomed = false;

	/// <summary>
	/// True from DecoDeployTypeSet until DecoDeployDone.
	/// </summary>
	bool mDecoPreview = false;
	public bool decoPreview
	{
		get{ return mDecoPreview; }
	}

	protected override void OnInit()
	{
		mLayoutLoadSave = GetComponentInChildren<RtsGameContextCfgDefLoadSave>();
		mLayoutDecoLoadSave = GetComponentInChildren<RtsGameContextCfgDecoLoadSave>();
		mUnitSelection = GetComponentInChildren<RtsGameContextUnitSelection>();
		mStructurePlacement = GetComponentInChildren<RtsGameContextStructurePlacement>();
		mUnitPlacement =  GetComponentInChildren<RtsGameContextUnitPlacement>();
		mStructureBtns = GetComponentInChildren<RtsGameContextStructureBtns>();
		mUnitCreateDragDrop = GetComponentInChildren<RtsGameContextUnitDeployDragDrop>();
		mDecoDeploy = GetComponentInChildren<RtsGameContextDecoDeploy>();
		mGameCam = GetComponentInChildren<RtsGameContextCamera>();

		ContextsSet(new RtsGameContext[]{ mUnitSelection, mUnitCreateDragDrop, mDecoDeploy, mStructurePlacement, mStructureBtns, mUnitPlacement, mGameCam });

		mDeploySlot = new StuctureDeploySlotDef (GameDefs.DEPLOY_SLOT_MAX, mUnitMgrFacade);

		mUnitMgrFacade.OnStructureCreated += OnStructureCreated;

		// The decoration events are hooked only when a decoration deploy context exists.
		if(mDecoDeploy != null)
		{
			mDecoDeploy.mOnDragBegin += OnDecoDragBegin;
			mDecoDeploy.mOnPlace += OnDecoPlace;
			mDecoDeploy.mOnCancel += DecoDeployDone;
		}
	}

	/// <summary>
	/// Other structure types are ignored. A later hangar replaces an earlier one, and if the cast
	/// fails mStructureSpawn becomes null, which UnitSpawnAdd and UnitSpawnRemove then use.
	/// </summary>
	void OnStructureCreated(UnitStructure structure)
	{
		switch(structure.type)
		{
		case STRUCTURES.COMMAND_CENTER:
			
			if(!mIntroZoomed)
			{
				mGameCam.IntroZoomOut(structure.position, 1.0f, null);
				mIntroZoomed = true;
			}
			
			break;
		case STRUCTURES.AIR_CRAFT_HANGAR:
			mStructureSpawn = structure as UnitStructureSpawn;
			break;
		}
	}

	public void LayoutLoad(string jsonLayout, string jsonLayoutDeco, CfgUpgradeProgress upgradeProg, CfgDeployInfoAtk deployInfoAtk, CfgDeployInfoDef deployInfoDef, CfgDeployInfoDeco deployInfoDeco)
	{
		// Clearing every unit first stops the loaded layout from stacking on existing objects. The
		// structure layout loads before the decorations.
		mUnitMgrFacade.UnitsClearAll ();

		mLayoutLoadSave.LayoutLoad (jsonLayout, upgradeProg, deployInfoAtk, deployInfoDef);
		
		mLayoutDecoLoadSave.LayoutLoad (jsonLayoutDeco, deployInfoDeco);
	}

	public string LayoutGet()
	{
		return mLayoutLoadSave.CfgDefenseGetJson ();
	}

	public string LayoutDecoGet()
	{
		return mLayoutDecoLoadSave.CfgDecoGetJson ();
	}

	/// <summary>
	/// A structure frees its deploy slot, while a decoration raises mOnDecoRemoved while it still
	/// exists. The reference is copied to a local before the selection is cleared, so the object is
	/// still destroyed even if clearing the selection resets mCurSelectedObj.
	/// </summary>
	public void RtsObjSelectedRemove()
	{
		UnitStructure structure = mCurSelectedObj as UnitStructure;
		RtsObjectDeco deco = mCurSelectedObj as RtsObjectDeco;

		if(structure != null)
		{
			mDeploySlot.SlotRemove(mDeploySlot.SlotGet((structure)));
		}
		else if(deco != null)
		{
			if(mOnDecoRemoved != null)
			mOnDecoRemoved (deco);
		}

		AbstractRTSObject objRemove = mCurSelectedObj;

		mUnitSelection.UnitSelectClear ();

		if(objRemove != null)
		objRemove.RTSObjDestroy ();

		mCurSelectedObj = null;
	}

	public void StructureReset(CfgUpgradeProgress cfgUpgradeProg, CfgDeployInfoAtk cfgDeployAtk, CfgDeployInfoDef cfgDeployDef, CfgDeployInfoDeco cfgDeployDeco)
	{
		mUnitSelection.UnitSelectClear ();

		// Reloads the default defense layout from CfgMgrFacade and passes null for the decoration
		// JSON.
		LayoutLoad (CfgMgrFacade.Instance.cfgJsonDefenseLayoutDefault, null, cfgUpgradeProg, cfgDeployAtk, cfgDeployDef, cfgDeployDeco);
	}

	public void StructureDeployDragPreviewShow(bool show)
	{
		mUnitCreateDragDrop.previewShow = show;
	}

	public void BtnResourceVpInit(string dateTimeStart, int resPerHour, int resCap)
	{
		mStructureBtns.BtnResourceVpInit (dateTimeStart, resPerHour, resCap);
	}

	public int BtnResourceVpCollect()
	{
		return mStructureBtns.BtnResourceVpCollect ();
	}

	public void BtnResourceVpUpdate(int vpGen, int vpCap)
	{
		mStructureBtns.BtnResourceVpUpdate (vpGen, vpCap);
	}

	public void UnitSpawnAdd(UNITS unit)
	{
		mStructureSpawn.UnitSpawnAdd (unit);
	}

	/// <summary>
	/// Removes a spawn entry only when deployedUnits is at most the slot maximum. For example, with
	/// a maximum of 4, a count of 5 removes nothing.
	/// </summary>
	public void UnitSpawnRemove(UNITS unit, int deployedUnits)
	{
		int maxUnitSpawn = mStructureSpawn.UnitSpawnSlotMax (unit); 

		if(deployedUnits <= maxUnitSpawn)
		{
			mStructureSpawn.UnitSpawnRemove (unit);
		}
	}

	public void UnitSelectClear()
	{
		mUnitSelection.UnitSelectClear ();
	}

	/// <summary>
	/// The selection is cleared before the context is toggled, so disabling it never leaves an
	/// object selected.
	/// </summary>
	public void UnitSelectContextEnabled(bool enable)
	{
		mUnitSelection.UnitSelectClear();
		mUnitSelection.enabled = enable;
	}

	public override void InputProcessGame(InputContext<RTSInputContext> inputContext)
	{
		base.InputProcessGame(inputContext);

		RTSInputContext context = inputContext.curContext;
		
		switch(context) 
		{
		// The camera, switched off by OnDecoDragBegin, is switched back on once input returns to
		// IDLE.
		case RTSInputContext.IDLE:

			if(!mGameCam.enabled)
			mGameCam.enabled = true;
			
			break;
		}
	}

	/// <summary>
	/// Enters decoration mode by turning off the contexts that would compete for input.
	/// </summary>
	public void DecoDeployTypeSet(DECORATIONS type)
	{
		mDecoDeploy.DecoTypeSet (type);

		UnitSelectContextEnabled (false);

		mStructureBtns.enabled = false;

		mUnitCreateDragDrop.enabled = false;

		mDecoPreview = true;
	}

	void OnDecoDragBegin()
	{
		mGameCam.enabled = false;
	}

	/// <summary>
	/// Mode ends only when Deploy reports success. A failed placement stays in preview.
	/// </summary>
	void OnDecoPlace()
	{
		if(mDecoDeploy.Deploy ())
		{
			DecoDeployDone ();
		}
	}

	/// <summary>
	/// Also registered as the cancel handler, so cancelling restores the same contexts as a
	/// successful placement.
	/// </summary>
	void DecoDeployDone()
	{
		mStructureBtns.enabled = true;

		mUnitCreateDragDrop.enabled = true;

		UnitSelectContextEnabled (true);

		mDecoPreview = false;
	}

	public override object ProcessMsg (MSG msg, params object[] param)
	{
		// Unlike the attack mode, the base class handles the message first, and its return value
		// is passed back unchanged.
		object retVal = base.ProcessMsg (msg, param);

		switch(msg)
		{
		case MSG.ON_RTS_OBJ_SELECTED:
			
			mCurSelectedObj = param [0] as AbstractRTSObject;
			
			if(mOnAbstractObjectSelected != null)
			mOnAbstractObjectSelected (mCurSelectedObj);
			
			break;
		case MSG.ON_RTS_OBJ_DESELECTED:
			
			mCurSelectedObj = null;
			
			if(mOnAbstractObjectSelected != null)
			mOnAbstractObjectSelected (null);
			break;
		
		// The parameter is tried as a structure first, then as a decoration. Anything else raises
		// neither event.
		case MSG.STRUCTURE_PLACED:

			UnitStructure structure = param [0] as UnitStructure;

			if(structure != null)
			{
				if(mOnStructurePlaced != null)
				mOnStructurePlaced ();
			}
			else
			{
				RtsObjectDeco deco = param[0] as RtsObjectDeco;

				if(deco != null)
				{
					if(mOnDecoPlaced != null)
					mOnDecoPlaced ();
				}
			}

			break;
		}
		
		return retVal;
	}
}
