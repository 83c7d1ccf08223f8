/*
 * Turns game-input taps and holds into selection messages for the parent context. A hold selects
 * whatever is under the cursor and blocks the tap that follows it. A plain tap either selects or
 * clicks an object or, when nothing is hit, optionally clears the selection and reports the
 * terrain point. The current selection is kept in mRTSObjSelected, so selecting a different object
 * deselects the old one first.
 */
using UnityEngine;
using Activate.Unity;

public class RtsGameContextUnitSelection : RtsGameContext {
	[SerializeField]
	private LayerMask mLayerTerrain = 0;
	[SerializeField]
	private LayerMask mLayerSelectable = 0;

	[SerializeField]
	private bool mDeselectOnNone = true;	
	private AbstractRTSObject mRTSObjSelected = null;
	private bool mHeld = false;

	public override void InputProcessGame (InputContext<RTSInputContext> inputContext)
	{
		if(!enabled) return;

		Vector2 scrnPos = inputContext.scrnPosCur;
		
		switch(inputContext.curContext) {
		case RTSInputContext.IDLE:
			mHeld = false;
			break;

		case RTSInputContext.HOLD_BEGIN:
			UnitSelectEval(scrnPos);
			mHeld = true;
			break;

		case RTSInputContext.SELECT: {
			// Because of the short-circuit, UnitSelectEval is not called after a hold, so the tap
			// that ends a hold neither selects nor reports terrain.
			bool selectOnTerrain = !mHeld && UnitSelectEval(scrnPos) == null;
			if(selectOnTerrain) {  //dont move mech after holding on it. using local var because we need to remember this after mouse up
				if(mDeselectOnNone) {
					UnitSelectClear();
				}
				OnTerrainClicked(scrnPos);
			}
			break; }
		}
	}
	
	public override void InputProcessUI (InputContext<RTSInputContext> inputContext)
	{}

	private AbstractRTSObject UnitSelectEval(Vector3 scrnPos) {
		AbstractRTSObject rtsObjFound = mUnitMgrFacade.RTSObjectGet(scrnPos, mUnitMgrFacade.layerAtk | mUnitMgrFacade.layerDef | mUnitMgrFacade.layerBuilding | mUnitMgrFacade.layerDeco);
		if(rtsObjFound != null) {
			//if unit is different, call clear on previous one
			if(rtsObjFound != mRTSObjSelected && Util.LayerMaskEval(rtsObjFound.gameObject, mLayerSelectable)) {
				UnitSelectClear();

				mRTSObjSelected = rtsObjFound;

				if(mRTSObjSelected != null)
					mRTSObjSelected.OnSelectedIndividual();
					
				mParentEntity.ProcessMsg(RtsGameContextMain.MSG.ON_RTS_OBJ_SELECTED, mRTSObjSelected);			
			}
			else {//no need to check, next msg is built to process either return type
				mParentEntity.ProcessMsg(RtsGameContextMain.MSG.ON_RTS_OBJ_CLICKED, rtsObjFound);
			}
		}
		
		return rtsObjFound;
	}

	public void UnitSelectClear() {
		if(mRTSObjSelected != null) {
			// The parent is told before the object's own OnDeSelected runs; with nothing selected
			// this does nothing.
			mParentEntity.ProcessMsg(RtsGameContextMain.MSG.ON_RTS_OBJ_DESELECTED, null);
			mRTSObjSelected.OnDeSelected();
			mRTSObjSelected = null;
		}
	}
	
	private void OnTerrainClicked(Vector3 scrnPos) {
		Vector3 worldPt = ScrnToWorldPt(scrnPos, mLayerTerrain);

		mParentEntity.ProcessMsg(RtsGameContextMain.MSG.ON_TERRAIN_CLICKED, worldPt);
	}

	public void LayerSelectableAdd(LayerMask layer) {
		mLayerSelectable = mLayerSelectable | layer;
	}

	public void LayerSelectableRemove(LayerMask layer) {
		// Clears only the given bits: a mask of 0b0110 minus layer 0b0100 leaves 0b0010.
		mLayerSelectable = mLayerSelectable & ~layer;
	}

	public override object ProcessMsg (RtsGameContextMain.MSG msg, params object[] param)
	{
		switch(msg) {
		case RtsGameContextMain.MSG.SELECTION_CLEAR: 
			// Another context asks that nothing stay selected.
			UnitSelectClear();
			break;
		}
		
		return null;
	}

}
