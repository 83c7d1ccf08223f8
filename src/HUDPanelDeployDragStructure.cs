/*
 * Specialises the deploy panel for structures: Awake collects the structure slot components next
 * to the base slots, a press records both the slot index and that slot's structure type, and
 * ResetSelection clears them to -1 and NONE.
 */
using UnityEngine;

public class HUDPanelDeployDragStructure : HUDPanelDeployDrag
{
	STRUCTURES mCurSelectedStruct = STRUCTURES.NONE;
	public STRUCTURES curSelectedStruct{get{ return mCurSelectedStruct; }}

	BtnHudDeployDragStruct[] mSlotStructures;

	protected override void Awake()
	{
		base.Awake();
		mSlotStructures = GetComponentsInChildren<BtnHudDeployDragStruct>();
	}
	
		#region Interface methods
	public void SlotTypeInit(STRUCTURES[] structs)
	{
		// Fills slots from index 0; slots past the array keep their type, and an array longer than
		// the slot list throws.
		for(int i = 0; i < structs.Length; ++i)
			mSlotStructures[i].type = structs[i];
	}

	public void SlotTypeSet(STRUCTURES structT, int slotIdx)
	{
		mSlotStructures[slotIdx].type = structT;
	}

	protected override void OnPanelBtnDownStruct(tk2dUIItem curBtn)
	{
		base.OnPanelBtnDownStruct(curBtn);
		// Reads the type through the index the base call just stored, so mSlotStructures must
		// follow the same child order as the base mSlots.
		mCurSelectedStruct = mSlotStructures[curSelectedSlotIdx].type;
	}
	
	public override void ResetSelection()
	{	
		base.ResetSelection();
		mCurSelectedStruct = STRUCTURES.NONE;
	}
		#endregion
}
