using UnityEngine;

/// <summary>
/// Drags the selected unit across the terrain by cursor deltas, with no placement check.
/// </summary>
public class RtsGameContextUnitPlacement : RtsGameContext {

	private UnitBase mSelectedUnit;
	private Vector3 mDragPosPrev = Vector3.zero;
	private bool mDraggable = false;

	public override void InputProcessGame (InputContext<RTSInputContext> inputContext)
	{
		Vector2 scrnPos = inputContext.scrnPosCur;
		
		
		switch(inputContext.curContext) {
		case RTSInputContext.IDLE:
			mDraggable = false;
			break;

		case RTSInputContext.DRAG_BEGIN:
			UnitBase tmpObj = mUnitMgrFacade.RTSObjectGet(scrnPos, mUnitMgrFacade.layerDef) as UnitBase;
			if(tmpObj != null && tmpObj == mSelectedUnit) {
				TerrainPosGet(scrnPos, out mDragPosPrev);
				mDraggable = true;

				mParentEntity.ProcessMsg(RtsGameContextMain.MSG.ON_RTS_OBJ_DRAGGED, tmpObj);	
			}

			// When no drag started, the anchor is set to the unit's own position; a started drag
			// keeps the terrain hit as its anchor, so the unit moves by cursor deltas only.
			if(mSelectedUnit != null && !mDraggable) {
				mDragPosPrev = mSelectedUnit.position;
			}
			break;
			
		case RTSInputContext.DRAG:
			if(mSelectedUnit != null && mDraggable) {
				Vector3 curDragPos;
				if(TerrainPosGet(scrnPos, out curDragPos)) {//will still work if drag pos is not found, dragging drags to last good position
					Vector3 delta = curDragPos - mDragPosPrev;

					Vector3 position = mSelectedUnit.position;
					position += delta;
					position.y = curDragPos.y;
					mSelectedUnit.position = position;
				}

				mDragPosPrev = curDragPos;
			}
			break;

		case RTSInputContext.DROP:
			// The drop is reported only if a drag started; IDLE resets the flag.
			if(mDraggable) {
				mParentEntity.ProcessMsg(RtsGameContextMain.MSG.ON_RTS_OBJ_DROPPED, mSelectedUnit);
			}
			break;
		}
		
	}

	public override void InputProcessUI (InputContext<RTSInputContext> inputContext)
	{}

	public override object ProcessMsg (RtsGameContextMain.MSG msg, params object[] param)
	{
		switch(msg) {

		case RtsGameContextMain.MSG.ON_RTS_OBJ_DESELECTED:
			mSelectedUnit = null;
			break;
			
		case RtsGameContextMain.MSG.ON_RTS_OBJ_SELECTED:
			mSelectedUnit = param[0] == null ? null : param[0] as UnitBase;
			break;

		}		

		return null;
	}

	//evaluate terrain pos. returns true if terrain is within searched range. otherwise returns last known terrain position
	private bool TerrainPosGet(Vector3 scrnPos, out Vector3 terrainPos) {
		terrainPos = mUnitMgrFacade.TerrainScreenToWorldPosGet();
		if(terrainPos == Vector3.zero) {
			terrainPos = mDragPosPrev;
			return false;
		}
		
		return true;
	}
}
