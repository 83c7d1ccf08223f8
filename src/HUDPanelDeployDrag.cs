using UnityEngine;

/// <summary>
/// Panel that contains buttons which can be dragged out and deployed.
/// </summary>
public class HUDPanelDeployDrag : MonoBehaviour
{
	/// <summary>
	/// -1 means no slot is selected. It stays at the last pressed index until ResetSelection.
	/// </summary>
	int mCurSelectedSlotIdx = -1;
	public int curSelectedSlotIdx{get{ return mCurSelectedSlotIdx; }}
	
	BtnHudDeployDrag[] mSlots;
	Collider mPanelColl;

	protected virtual void Awake()
	{
		mPanelColl = GetComponent<Collider>();
		mSlots = GetComponentsInChildren<BtnHudDeployDrag>();
	}

	protected virtual void Start()
	{
		// The handlers are attached in Start, after every slot's Awake has cached its uiItm.
		for(int i = 0; i < mSlots.Length; ++i)
			mSlots[i].uiItm.OnDownUIItem += OnPanelBtnDownStruct;
	}

	/// <summary>
	/// Records the pressed slot by its position in child order, so slot indices follow the
	/// hierarchy order.
	/// </summary>
	protected virtual void OnPanelBtnDownStruct(tk2dUIItem curBtn)
	{
		//find out which btn is calling
		for(int i = 0; i < mSlots.Length; ++i)
		{
			if(mSlots[i].uiItm == curBtn)
			{
				mCurSelectedSlotIdx = i;
				break;
			}
		}
	}

		#region Interface methods
	public void SlotSetDeployed(int slotIdx)
	{
		mSlots[slotIdx].StateSet(BtnHudDeployDrag.STATES.DEPLOYED);
	}

	public void SlotSetAvailable(int slotIdx)
	{
		// -1 is the no-selection value, so callers can pass curSelectedSlotIdx directly.
		if(slotIdx == -1)
			return;

		mSlots[slotIdx].StateSet(BtnHudDeployDrag.STATES.AVAILABLE);
	}

	public Vector3 SlotPosGet(int slotIdx)
	{
		return mSlots[slotIdx].posCenter;
	}

	public virtual void ResetSelection()
	{
		mCurSelectedSlotIdx = -1;
	}
		#endregion

	#region UTIL methods
	public bool IsWithinBounds(Vector3 uiPos)
	{
		Bounds bounds = mPanelColl.bounds;
		
		//straight comparison doesn't work since the z values are different
		//so lets just set the uiPos z dimension to the bounds positions z.
		uiPos.z = bounds.center.z;
		
		return bounds.Contains(uiPos);
	}
	#endregion
}
