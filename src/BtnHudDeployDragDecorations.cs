/*
 * Holds the decoration type of a deploy slot button and re-raises the button's press as mOnDown,
 * passing this component.
 */
using UnityEngine;

public class BtnHudDeployDragDecorations : BtnHudDeployDragExt
{
	DECORATIONS mType = DECORATIONS.NONE;
	public DECORATIONS type
	{
		get { return mType; }
		set 
		{ 
			// Assigning NONE marks the slot UNAVAILABLE and any other value marks it AVAILABLE;
			// the unit image is not changed here.
			mType = value;
			if(mType == DECORATIONS.NONE)
				mBtn.StateSet(BtnHudDeployDrag.STATES.UNAVAILABLE);
			else
				mBtn.StateSet(BtnHudDeployDrag.STATES.AVAILABLE);
		}
	}

	public event System.Action<BtnHudDeployDragDecorations> mOnDown;
	protected override void OnDown()
	{
		if(mOnDown != null)
			mOnDown(this);
	}
}
