/*
 * Specialises the deploy panel for decorations: Awake collects the decoration slot components next
 * to the base slots, and a press records both the slot index and that slot's decoration type until
 * ResetSelection clears them to -1 and NONE.
 */
using UnityEngine;

public class HUDPanelDeployDragDecoration : HUDPanelDeployDrag
{
	DECORATIONS mCurSelectedDeco = DECORATIONS.NONE;
	public DECORATIONS curSelectedDeco{get{ return mCurSelectedDeco; }}
	
	BtnHudDeployDragDecorations[] mSlotDecos;
	
	protected override void Awake()
	{
		base.Awake();
		mSlotDecos = GetComponentsInChildren<BtnHudDeployDragDecorations>();

		// The first slot found always starts as CAMP, before any SlotTypeInit call can overwrite
		// it.
		mSlotDecos[0].type = DECORATIONS.CAMP;
	}
	
		#region Interface methods
	public void SlotTypeInit(DECORATIONS[] decos)
	{
		// Fills slots from index 0; slots past the array keep their type, and an array longer than
		// the slot list throws.
		for(int i = 0; i < decos.Length; ++i)
			mSlotDecos[i].type = decos[i];
	}

	public void SlotTypeSet(DECORATIONS decoType, int slotIdx)
	{
		mSlotDecos[slotIdx].type = decoType;
	}

	protected override void OnPanelBtnDownStruct(tk2dUIItem curBtn)
	{
		base.OnPanelBtnDownStruct(curBtn);
		// Reads the type through the index the base call just stored, so mSlotDecos must list the
		// slots in the same order as the base mSlots.
		mCurSelectedDeco = mSlotDecos[curSelectedSlotIdx].type;
	}
	
	public override void ResetSelection()
	{
		base.ResetSelection();
		mCurSelectedDeco = DECORATIONS.NONE;
	}
		#endregion
}
