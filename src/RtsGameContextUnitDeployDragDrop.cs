/*
 * Drives a structure preview for drag-and-drop deployment, reacting to UI input only. DRAG_BEGIN
 * loads the current structure type into the previewer and asks the parent to clear any selection.
 * DRAG moves the preview to the raycast hit and lets the optional drag callback mark it invalid.
 * DROP builds the structure at the preview's position and rotation and raises mOnDeploy. Every
 * drop, and any camera, rotate or swipe-release input, ends the preview through Done.
 */
using System;
using UnityEngine;

//use a sample unit to show preview for drag and drop deploy.
public class RtsGameContextUnitDeployDragDrop : RtsGameContext {
	[SerializeField] 
    private RtsUnitPreview mUnitPreviewer = null;

	public event Action<UnitStructure> mOnDeploy;

	private Func<Transform, bool> mOnPreviewUnitDrag;

	private STRUCTURES mStructureType = STRUCTURES.NONE;  	
    private bool mShow = true;

    public bool previewShow {
        get {
            return mShow;
        }
        set {
            mShow = value;
        }
    }

    protected bool previewValid {
        set {
            mUnitPreviewer.isValid = value;
        }
        get {
            return mUnitPreviewer.isValid;
        }
    }
	public STRUCTURES curStructureType {
		set {
			mStructureType = value;
			// Setting NONE also hides the preview, but choosing another type does not turn
			// previewShow back on.
			if(value == STRUCTURES.NONE) {
				previewShow = false;
			}
		}
		get {
			return mStructureType;
		}
	}

	public Func<Transform, bool> OnPreviewUnitDrag {
		set {
			mOnPreviewUnitDrag = value;
		}
	}

	public override void InputProcessUI (InputContext<RTSInputContext> inputContext)
	{
		if(!enabled) return;

		switch(inputContext.curContext) {
		case RTSInputContext.DRAG_BEGIN:
			if(mStructureType != STRUCTURES.NONE) {//blank, no unit design
				mUnitPreviewer.StructureSet(mStructureType, inputContext.scrnPosCur);
				mParentEntity.ProcessMsg(RtsGameContextMain.MSG.SELECTION_CLEAR, null);
			}
			break;
			
		case RTSInputContext.DRAG:
			if(mShow) {
				mUnitPreviewer.show = true;
				mUnitPreviewer.UnitPosSetRayCast(inputContext.scrnPosCur);

				// The callback can only clear validity; a true result leaves the previewer's own
				// flag as it is.
				if(mUnitPreviewer.previewUnit != null && mOnPreviewUnitDrag != null) {
					bool posResult = mOnPreviewUnitDrag(mUnitPreviewer.previewUnit);
					if(!posResult) {
						previewValid = false;
					}
				}
			}
			else {
				mUnitPreviewer.show = false;
			}
			break;
			
		case RTSInputContext.DROP:
			// A structure is created only when the preview is shown, valid and has a type.
			if(mUnitPreviewer.show && mUnitPreviewer.isValid && mStructureType != STRUCTURES.NONE) {
				CfgMgrFacade inst = CfgMgrFacade.Instance; 
				CfgUnitInfo.Attr attr = inst.StructureInfoAttrGet(mStructureType, inst.myCfgGame.cfgUpgradeProgress);
				
					UnitStructure struc = mUnitMgrFacade.StructureCreate(mStructureType, attr, mUnitPreviewer.previewUnit.position, mUnitPreviewer.previewUnit.rotation.eulerAngles);

					if(mOnDeploy != null) {
						mOnDeploy(struc);
					}		
			}
			
			mUnitPreviewer.Done();
			break;
		case RTSInputContext.CAM_ZOOM:
		case RTSInputContext.CAM_PAN:
		case RTSInputContext.ROTATE:
		case RTSInputContext.SWIPE_RELEASE:
		case RTSInputContext.SWIPE2_RELEASE:
			mUnitPreviewer.Done();
			break;
		}
	}
	
	public override void InputProcessGame (InputContext<RTSInputContext> inputContext){}
}
