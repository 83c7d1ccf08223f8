using System.Collections.Generic;
using UnityEngine;
using Activate;

//auto construct with collision checker component[edited to attach notification after creation]
[RequireComponent(typeof(CollisionOverlapChk))]
public class RtsGameContextStructurePlacement : RtsGameContext {
	[SerializeField]
	private Material mMatInvalid = null;
	[SerializeField]
	private LayerMask mLayerPlacement = 0;

	private AbstractRTSObject mStructureRecorded = null; //store the structure thats selected, used to evaluate placement on de-select
	
	private Vector3 mDragPosPrev = Vector3.zero;
	private AbstractRTSObject mSelectedStructure = null;
	private Vector3 mDragPosStart = Vector3.zero; //store unit position, when drag started to keep track of last viable pos	
	private Quaternion mRotStart = Quaternion.identity;
	private bool mDraggable = false;
	private CollisionOverlapChk mOverlapChk = null; //checks collision against terrain and structures
	private bool mRotationDone = true;
	private bool mIsPlaceable = true; //keep track of whether placed structure is overlapping to determine whether amd which message to send back to mediator

	//auto creation of collision trigger on object creation
	private Dictionary<AbstractRTSObject, CollisionTriggerEvent> mStructToCollTriggerMap = new Dictionary<AbstractRTSObject, CollisionTriggerEvent>();

	/// <summary>
	/// Subscribes to the facade's create and destroy events so every structure and deco gets a
	/// collision trigger. The overlap checker stays disabled until something is selected.
	/// </summary>
	public override void Init (UnitMgrFacade facade, RtsGameContextMain parent) {
		base.Init (facade, parent);

		mOverlapChk = GetComponent<CollisionOverlapChk>();
		mOverlapChk.mOnPlaceable += OnStructurePlaceable;
		mOverlapChk.enabled = false;	

		mUnitMgrFacade.OnStructureCreated += OnStructureCreated;
		mUnitMgrFacade.OnStructureDestroyed += OnStructureDestroyed;
		mUnitMgrFacade.OnDecoCreated += OnDecoCreated;
		mUnitMgrFacade.OnDecoDestroyed += OnDecoDestroyed;
	}

	/// <summary>
	/// Each created structure gets its own CollisionTriggerEvent, stored so selecting it can hand
	/// that trigger to the overlap checker. Dictionary.Add throws if the same object is reported as
	/// created twice.
	/// </summary>
	private void OnStructureCreated(UnitStructure curStruct) {
		CollisionTriggerEvent eventTrigger = curStruct.gameObject.AddComponent<CollisionTriggerEvent>();
		mStructToCollTriggerMap.Add(curStruct, eventTrigger);
	}

	private void OnStructureDestroyed(UnitStructure curStruct) {
		// Only the map entry is dropped here; the added component stays on the object.
		mStructToCollTriggerMap.Remove(curStruct);
	}

	private void OnDecoCreated(RtsObjectDeco curDeco) {
		CollisionTriggerEvent eventTrigger = curDeco.gameObject.AddComponent<CollisionTriggerEvent>();
		mStructToCollTriggerMap.Add(curDeco, eventTrigger);
	}	

	private void OnDecoDestroyed(RtsObjectDeco curDeco) {
		mStructToCollTriggerMap.Remove(curDeco);
	}

	public override void InputProcessGame (InputContext<RTSInputContext> inputContext)
	{
		Vector2 scrnPos = inputContext.scrnPosCur;

		switch(inputContext.curContext) {
		case RTSInputContext.DRAG_BEGIN:
			AbstractRTSObject tmpObj = mUnitMgrFacade.RTSObjectGet(scrnPos, mLayerPlacement);
			
			// A drag only starts when the press lands on the structure that is already selected;
			// pressing any other object does nothing here.
			if(tmpObj != null && tmpObj == mSelectedStructure) {
				// The anchor for the first delta is set before recording, so a later failed
				// placement can revert to the pose held at drag start.
				TerrainPosGet(scrnPos, out mDragPosPrev);
				
				RecordPlacement();
				mDraggable = true;
				
				mParentEntity.ProcessMsg(RtsGameContextMain.MSG.ON_RTS_OBJ_DRAGGED, tmpObj);
			}
			break;

		case RTSInputContext.DRAG:			
			if(mSelectedStructure != null && mDraggable) {
				Vector3 curDragPos;
				// For example, prev (10,0,10) and cur (12,1,15) give a delta of (2,1,5). The
				// structure shifts by 2 and 5 on x and z and takes y = 1 from the terrain, so the
				// grab offset is kept.
				if(TerrainPosGet(scrnPos, out curDragPos)) {//will still work if drag pos is not found, dragging drags to last good position
					Vector3 delta = curDragPos - mDragPosPrev;
					
					Vector3 position = mSelectedStructure.position;
					position += delta;
					position.y = curDragPos.y;
					mSelectedStructure.position = position;					
				}
				
				// When the lookup fails, curDragPos holds the previous anchor, so the anchor stays
				// unchanged.
				mDragPosPrev = curDragPos;
			}
			break;

		case RTSInputContext.IDLE:
			bool hasSelection = mSelectedStructure != null;

			// On IDLE after a drag, the drop is always reported, but "placed" is only sent while
			// the structure is placeable.
			if(mDraggable && hasSelection) {
				mParentEntity.ProcessMsg(RtsGameContextMain.MSG.ON_RTS_OBJ_DROPPED, mSelectedStructure);
	
				mDraggable = false;
				DispatchMsgOnPlaced();
			}

			//rotation is instant, its done when there is no more rotation. also need to know whether this state is from drag or after rotation
			if(!mRotationDone && hasSelection) {
				// Cleared before dispatching, so one burst of rotation sends a single placed
				// message.
				mRotationDone = true;
				DispatchMsgOnPlaced();
			}
			break;
		}
	}

	public override void InputProcessUI (InputContext<RTSInputContext> inputContext)
	{}

	//dispatch message to parent mediator to turn off input if placement is done
	private void OnStructurePlaceable(bool placeAble) {
		// Placeability callbacks that arrive with nothing selected are ignored.
		if(mSelectedStructure == null) return;

		if(placeAble) {			
			mSelectedStructure.ProcessMsg(RTS_ENTITY_MSG.MAT_REVERT);
	}
		else {
			mSelectedStructure.ProcessMsg(RTS_ENTITY_MSG.MAT_SET, mMatInvalid);
		}

		// Cached so rotation and IS_STRUCTURE_PLACEABLE can answer without querying the checker.
		mIsPlaceable = placeAble;
	}

	public void StructureRotate(float deltaRot) {
		// Only the first step of a rotation burst records the pose to revert to; later steps until
		// IDLE leave it untouched.
		if(mRotationDone) {
			RecordPlacement();
		}

		if(mSelectedStructure != null) {
			mRotationDone = false;
			mSelectedStructure.RotationUpdate(deltaRot);
		}
	}

	private void RecordPlacement() {
		AbstractRTSObject curSelStruct = mSelectedStructure;
		// Records only while the current pose is placeable, so the stored pose is always the last
		// valid one.
		if(curSelStruct != null && mOverlapChk.placeable) {
			mDragPosStart = curSelStruct.position;
			mRotStart = curSelStruct.transform.rotation;	
			mStructureRecorded = curSelStruct;
		}		
	}

	private void StructurePlacementEval(bool revertPos = true) {
		AbstractRTSObject curSelStruct = mSelectedStructure;
		
		// Reverts only when the recorded pose belongs to this same structure, so a pose left over
		// from another structure is never applied.
		if(curSelStruct == mStructureRecorded && !mOverlapChk.placeable && revertPos) {
			StructureSelectedRevert();			
		}
	}

	private void StructureSelectedRevert() {
		mSelectedStructure.position = mDragPosStart;
		mSelectedStructure.RotationSet(mRotStart);
		
		mSelectedStructure.ProcessMsg(RTS_ENTITY_MSG.MAT_REVERT);
	}

	private void DispatchMsgOnPlaced() {
		if(mIsPlaceable) { 		
			mParentEntity.ProcessMsg(RtsGameContextMain.MSG.STRUCTURE_PLACED, mSelectedStructure);
		}
	}

	//evaluate terrain pos. returns true if terrain is within searched range. otherwise returns last known terrain position
	private bool TerrainPosGet(Vector3 scrnPos, out Vector3 terrainPos) {
		// Vector3.zero from the facade counts as "no terrain hit", so a real hit exactly at the
		// world origin is treated as a miss.
		terrainPos = mUnitMgrFacade.TerrainScreenToWorldPosGet();
		if(terrainPos == Vector3.zero) {
			terrainPos = mDragPosPrev;
			return false;
		}

		return true;
	}	

	public override object ProcessMsg (RtsGameContextMain.MSG msg, params object[] param)
	{
		switch(msg) {
			
		case RtsGameContextMain.MSG.ON_RTS_OBJ_DESELECTED:
			// Must run before mSelectedStructure is cleared, because the revert moves that
			// structure.
			StructurePlacementEval();
			mOverlapChk.enabled = false;
			mSelectedStructure = null;
			mIsPlaceable = true; //default state
			break;
			
		case RtsGameContextMain.MSG.ON_RTS_OBJ_SELECTED:
			// The structure must have been registered through the create events, otherwise the map
			// lookup below throws KeyNotFoundException.
			mSelectedStructure = param[0] == null ? null : param[0] as AbstractRTSObject;
			if(mSelectedStructure != null) {				
				mOverlapChk.enabled = true;
				mOverlapChk.CollisionListenerSet(mStructToCollTriggerMap[mSelectedStructure]);
			}
			break;
			
		case RtsGameContextMain.MSG.ON_RTS_OBJ_ROTATE:
			// Rotation is ignored while the pose is invalid, so the player has to fix the position
			// first.
			if(mIsPlaceable) {
				float deltaY = (float)param[0];
				StructureRotate(deltaY);
			}
			break;
		case RtsGameContextMain.MSG.IS_STRUCTURE_PLACEABLE:
			return mIsPlaceable;
		}
		
		return null;
	}
}
