/*
 * Holds the structure type of a deploy slot button, shows its avatar sprite, and re-raises presses
 * as mOnDown with this component.
 */
using UnityEngine;

public class BtnHudDeployDragStruct : BtnHudDeployDragExt
{
	STRUCTURES mType = STRUCTURES.NONE;
	public STRUCTURES type
	{
		get { return mType; }
		set 
		{ 
			mType = value;
			if(mType == STRUCTURES.NONE)
				mBtn.StateSet(BtnHudDeployDrag.STATES.UNAVAILABLE);
			else
			{
				// The avatar is set only for a real structure; assigning NONE leaves the previous
				// image in place.
				mBtn.ImgUnitSet(GlobalDataGame.SpriteAvatarNameGet(value));
				mBtn.StateSet(BtnHudDeployDrag.STATES.AVAILABLE);
			}

		}
	}

	public event System.Action<BtnHudDeployDragStruct> mOnDown;
	protected override void OnDown()
	{
		if(mOnDown != null)
			mOnDown(this);
	}
}
