/*
 * Manages the row of unit deploy buttons as a toggle group. Awake registers every child toggle
 * button with the group and listens for selection changes and button destruction. OnToggleChg
 * records the chosen slot, or the DEPLOY_SLOT_DEPLOYED marker when the picked button is already
 * deployed. curSelectedSlotIdx checks that state again on every read. The remaining methods map
 * slot indices to buttons, positions, states and input, mostly over the first DEPLOY_SLOT_MAX
 * slots.
 */
using UnityEngine;

public class HUDPanelDeployUnit : MonoBehaviour
{
	BtnHudDeploy[] mBtnDeploys;
	BtnHudDeploy mBtnDeployCur;
	
	tk2dUIToggleButtonGroup mToggleGroup;

	/// <summary>
	/// Holds a slot index, or one of the GameDefs markers for no selection or a selection that is
	/// already deployed.
	/// </summary>
	int mSelectedIdx = GameDefs.DEPLOY_SLOT_NOT_SELECTED;

	public UNITS curSelectedUnit
	{
		// Returns NONE unless the index getter yields a slot of 0 or more; reading
		// curSelectedSlotIdx here can itself clear mBtnDeployCur.
		get { return (curSelectedSlotIdx >= 0 && mBtnDeployCur != null) ? mBtnDeployCur.type : UNITS.NONE; }
	}

	public int curSelectedSlotIdx
	{
		get
		{ 
			// A slot selected earlier may have been deployed since then; if so, the getter
			// switches the stored index to the deployed marker and drops the current button.
			if(mSelectedIdx >= 0 && mBtnDeploys[mSelectedIdx].curState == BtnHudDeploy.STATE.DEPLOYED )
			{
				mSelectedIdx = GameDefs.DEPLOY_SLOT_DEPLOYED;
				mBtnDeployCur = null;
			}
				
			
			return mSelectedIdx; 
		}
	}

	public event System.Action<int> mOnBtnDeployDestroyed;

		#region PUBLIC - Unity methods

	void Awake()
	{
		mToggleGroup = GetComponent<tk2dUIToggleButtonGroup>();
		mBtnDeploys = GetComponentsInChildren<BtnHudDeploy>();
		
		tk2dUIToggleButton[] btnsAll = GetComponentsInChildren<tk2dUIToggleButton>();
		
		mToggleGroup.AddNewToggleButtons(btnsAll);
		mToggleGroup.OnChange += OnToggleChg;

		for(int i = 0; i < mBtnDeploys.Length; ++i)
			mBtnDeploys[i].mOnDestroy += OnBtnDeployDestroyed;
	}

	void OnBtnDeployDestroyed(BtnHudDeploy btnDeploy)
	{
		// Forwards the slot index of the destroyed button, or -1 if the button is not in this
		// panel.
		int idx = SlotGet(btnDeploy);
		if(mOnBtnDeployDestroyed != null)
			mOnBtnDeployDestroyed(idx);
	}

	void OnToggleChg(tk2dUIToggleButtonGroup toggleGroup)
	{
		BtnHudDeploy curBtn = mBtnDeploys[mToggleGroup.SelectedIndex];
		if(curBtn.curState == BtnHudDeploy.STATE.DEPLOYED)
		{
			mBtnDeployCur = null;
			mSelectedIdx = GameDefs.DEPLOY_SLOT_DEPLOYED;
		}
		else
		{
			mBtnDeployCur = curBtn;
			mSelectedIdx = mToggleGroup.SelectedIndex;
		}
	}
	#endregion


		#region INTERFACE methods
	/**
	 * Returns the slot with corresponding button for slotIdx.
	 **/
	public BtnHudDeploy SlotGet(int slotIdx)
	{
		return mBtnDeploys[slotIdx];
	}

	public int SlotGet(BtnHudDeploy btn)
	{
		for(int i = 0; i < mBtnDeploys.Length; ++i)
		{
			if(mBtnDeploys[i] == btn)
				return i;
		}

		return -1;
	}

	public Vector3 SlotPosGet(int slotIdx)
	{
		return mBtnDeploys[slotIdx].posCenter;
	}

	public Vector3 SlotPosGetNxtAvailable()
	{
		// Falls back to Vector3.zero when no slot is READY.
		int idx = NextAvailableSlotGet();
		if(idx != -1)
			return mBtnDeploys[idx].posCenter;

		return Vector3.zero;
	}

	public void PanelUnitInit(UNITS[] units)
	{
		// Reads exactly DEPLOY_SLOT_MAX entries, so units must be at least that long.
		for(int i = 0; i < GameDefs.DEPLOY_SLOT_MAX; ++i)
			mBtnDeploys[i].type = units[i];
	}

	public void PanelUnitDeployed(int idx)
	{
		if(idx > GameDefs.DEPLOY_SLOT_MAX)
		{
			Debug.LogError("INVALID BTN IDX:"+idx);
			return;
		}

		// Once the slot is DEPLOYED, the next read of curSelectedSlotIdx turns a selection of it
		// into the deployed marker.
		mBtnDeploys[idx].StateSet(BtnHudDeploy.STATE.DEPLOYED);
	}

	public void PanelUnitDestroyed(int idx)
	{
		if(idx > GameDefs.DEPLOY_SLOT_MAX)
		{
			Debug.LogError("INVALID BTN IDX:"+idx);
			return;
		}

		mBtnDeploys[idx].StateSet(BtnHudDeploy.STATE.DESTROYED);
	}

	public int NextAvailableSlotGet()
	{
		// Scans from slot 0, so the lowest-numbered READY slot is returned.
		for(int i = 0; i < GameDefs.DEPLOY_SLOT_MAX; ++i)
		{
			if(mBtnDeploys[i].curState == BtnHudDeploy.STATE.READY)
				return i;
		}

		return -1;
	}

	public void InputEnable(bool enable)
	{
		for(int i = 0; i < GameDefs.DEPLOY_SLOT_MAX; ++i)
			mBtnDeploys[i].btnToggle.enabled = enable;
	}
	#endregion
}
