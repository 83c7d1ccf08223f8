/*
 * Equipment window for one structure type, made of a main page of twelve slot-select buttons, a
 * detail page of equip buttons and an info panel. The slot-select buttons are placed into the
 * button table so that the base class dispatches their clicks. Picking a slot records it and opens
 * the detail page, and equip or refund clicks on the detail page act on that recorded slot. A
 * WndEquipExt on the same object supplies the rules: it installs the equip check and handles
 * refunds and slot clicks. Callers pass lock and unlock checks that set the equip button states.
 */
using UnityEngine;
using System;

public class WndEquip : WndModalTransitionBase<WndEquip.BTN>
{
    public enum BTN
	{
        BACK,
        CLOSE,
        BTN_EQUIP_DONE,
        SLOT_1,
        SLOT_2,
        SLOT_3,
        SLOT_4,
        SLOT_5,
        SLOT_6,
        SLOT_7,
        SLOT_8,
        SLOT_9,
        SLOT_10,
        SLOT_11,
        SLOT_12
	}

    public enum LBL
	{
		NAME,
		DESCRIPTION,
        HP,
	}

	[EnumArrayMapAttribute(typeof(BTN))]
	[SerializeField] [Header("Buttons")] private tk2dUIItem[] mBtns;

    [EnumArrayMapAttribute(typeof(LBL))]
	[SerializeField] private tk2dTextMesh[] mLbls;

	[SerializeField] private STRUCTURES mType;
	[SerializeField] private PanelUnitInfo mPanelInfo;
	[SerializeField] private tk2dUIItem mBtnInfoBack;

	public GameObject mPageMain;
	public GameObject mPageDetail;
    
    private BtnSlotSelect[] mSlotSelects;
	private BtnSlotEquip[] mSlotEquips;

	public PanelUnitInfo panelInfo
	{
		get { return mPanelInfo; }
	}

	/// <summary>
	/// Returns true when the equip slot is locked, and gives the level that unlocks it.
	/// </summary>
	public delegate bool OnLockedEvalCb(int slotIdx, out int lvlUnlocked);
    public event Action<int> mOnSlotSelectClick;
    public event Action<int> mOnEquipClick;
    public event Action<int, int> mOnRefund;
	public event Action mOnInfoBack;
    public event Action mOnEquipBack;
    
    /// <summary>
    /// Slot-select index picked last, -1 until one is clicked. The equip and refund handlers pass
    /// it on.
    /// </summary>
    int mSlotSelectCur = -1;

    private WndEquipExt mExt;

    private OnLockedEvalCb mOnLockedEval;
    private Func<int, int, bool> mOnEquipEval;
	/// <summary>
	/// Set at the end of Start, so window opens that come earlier skip the lock check that Start
	/// already runs.
	/// </summary>
	private bool mInitialized;

    public Func<int, int, bool> OnEquipEval
    {
        set { mOnEquipEval = value; }
    }

    public OnLockedEvalCb OnLockedEval
    {
        set { mOnLockedEval = value; }
    }

    protected override void OnAwakePre()
    {
        // Inactive children are included, so buttons on a hidden detail page are found too.
        mSlotEquips = GetComponentsInChildren<BtnSlotEquip>(true);
        for (int i = 0; i < mSlotEquips.Length; i++)
        {
            mSlotEquips[i].mOnEquipClick += OnBtnEquip;
            mSlotEquips[i].mOnRefundClick += OnBtnRefund;
            mSlotEquips[i].mOnInfoClick += OnBtnInfo;
        }

        mSlotSelects = GetComponentsInChildren<BtnSlotSelect>(true);

        // Fills button ids SLOT_1 to SLOT_12 with the select buttons in child order: SLOT_3 is id
        // 5 and takes select button 2. mBtns must already have room for every id.
        for (var i = (int)BTN.SLOT_1; i <= (int)BTN.SLOT_12; ++i)
        {
            var slotIdx = i - (int)BTN.SLOT_1;
            mBtns[i] = mSlotSelects[slotIdx].btn;
        }

        mExt = GetComponent<WndEquipExt>();
        // Lets the extension install its equip check and subscribe to refund and slot-select
        // events before any click can arrive.
        mExt.InitAwake();
    }

    protected override void OnAwake()
	{
        ForceBuild();

        mPanelInfo.mOnLblUpdate += LblUpdate;
        mPanelInfo.mOnSpriteUpdate += SpriteUpdate;

        mBtnInfoBack.OnClick += OnInfoBack;
    }

	void Start ()
	{
        var cfgMgr = CfgMgrFacade.Instance;
        var info = cfgMgr.StructureInfoGet(mType);
		var hp = cfgMgr.MyStructureInfoAttrGet(mType).mHP;

        LblSet(LBL.NAME, info.name);
		LblSet(LBL.DESCRIPTION, info.description);
		LblSet(LBL.HP, hp.ToString());

        mExt.InitStart();
        // Marks the locked equip slots once the extension's start work is done.
        SlotEquipLockedEval(mOnLockedEval);

        mInitialized = true;
	}

    protected override void OnWndOpen()
    {
		// Re-checks locks on each later opening; before Start has run, Start does this itself.
		if(mInitialized)
        	SlotEquipLockedEval(mOnLockedEval);
    }
	
	void OnEnable()
	{
		// Each enable starts from the main page with the info panel closed.
		InfoClose();
		PageToggle(true);
	}

    public Vector3 BtnSlotSelectPosGet(int slotIdx)
    {
        return mSlotSelects[slotIdx].posCenter;
    }

    public Vector3 BtnSlotEquipPosGet(int slotIdx)
    {
        return mSlotEquips[slotIdx].btnEquip.transform.position;
    }

    public void BtnSlotSelectEnable(int slotIdx, bool enable)
    {
        mSlotSelects[slotIdx].btn.enabled = enable;
    }

    public void BtnSlotEquipEnable(int slotIdx, bool enable)
    {
        mSlotEquips[slotIdx].btnEquip.enabled = enable;
        mSlotEquips[slotIdx].btnRefund.enabled = enable;
    }
	
	protected override tk2dUIItem[] BtnsGet()
	{
		return mBtns;
	}

    public BtnSlotSelect SlotSelectGet(int slotIdx)
    {
        return mSlotSelects[slotIdx];
    }

    public void SlotSelectDeployedSet(int slotIdx)
    {
        mSlotSelects[slotIdx].StateSet(BtnSlotSelect.STATE.DEPLOYED);
    }

    public void SlotSelectEquippedeSet(int slotIdx)
    {
        mSlotSelects[slotIdx].StateSet(BtnSlotSelect.STATE.EQUIPPED);
    }

	public void SlotSelectLockedSet(int slotIdx, bool isLocked)
	{
        // Unlocking changes only a slot that is locked, so deployed or equipped slots keep their
        // state. Locking applies to a slot in any state.
        if(!isLocked && mSlotSelects[slotIdx].curState != BtnSlotSelect.STATE.LOCKED)
            return;

		var stateNext = isLocked ? BtnSlotSelect.STATE.LOCKED : BtnSlotSelect.STATE.AVAILABLE;
		mSlotSelects[slotIdx].StateSet(stateNext);
    }

    public void SlotSelectLockedLblSet(int slotIdx, string lbl)
    {
        mSlotSelects[slotIdx].LockedLblSet(lbl);
    }
    
	protected override void OnBtnClicked(BTN btnId)
	{
		switch(btnId)
		{
        case BTN.BACK:
        case BTN.BTN_EQUIP_DONE:
            PageToggle(true);
            if(mOnEquipBack != null)
                mOnEquipBack();

            break;
        default:
            // Slot ids map to 0-based indexes. Listeners are told first, then the detail page
            // opens unless the slot is deployed.
            if(btnId >= BTN.SLOT_1 && btnId <= BTN.SLOT_12)
            {
                int slotIdx = btnId - BTN.SLOT_1;

                if(mOnSlotSelectClick != null)
                    mOnSlotSelectClick(slotIdx);

                if(mSlotSelects[slotIdx].curState != BtnSlotSelect.STATE.DEPLOYED)
                {
                    PageToggle(false);
                }

                mSlotSelectCur = slotIdx;
            }
			break;
		}
	}

    void OnBtnEquip(BtnSlotEquip equipped)
    {
		int equipIdx = BtnIdxGet(equipped);
		// A false answer from the equip check, such as when the cost cannot be paid, leaves every
		// button state untouched.
		if(mOnEquipEval != null && !mOnEquipEval(mSlotSelectCur, equipIdx))
		{
			return;
        }

        if(mOnEquipClick != null)
            mOnEquipClick(equipIdx);

        // The clicked button becomes the only equipped one; the other buttons turn available
        // unless they are locked.
        for(int i=0; i<mSlotEquips.Length; ++i)
        {
            var curEquip = mSlotEquips[i];

            bool isLocked = curEquip.curState == BtnSlotEquip.STATE.LOCKED;
            if(equipped == curEquip)
            {
                curEquip.StateSet(BtnSlotEquip.STATE.EQUIPPED);    
            }
            else
            {
                if(!isLocked)
                    curEquip.StateSet(BtnSlotEquip.STATE.AVAILABLE);
            }
        }
    }

    void OnBtnRefund(BtnSlotEquip refunded)
    {
        int equipIdx = BtnIdxGet(refunded);
        // The button is freed before listeners learn which slot and equip index were refunded.
        refunded.StateSet(BtnSlotEquip.STATE.AVAILABLE);

        if(mOnRefund != null)
            mOnRefund(mSlotSelectCur, equipIdx);
    }

    void OnBtnInfo(BtnSlotEquip btnInfo)
    {
        mPageDetail.SetActive(false);
        mPanelInfo.gameObject.SetActive(true);
    }

    void PageToggle(bool isMain)
    {
        mPageMain.SetActive(isMain);
        mPageDetail.SetActive(!isMain);
    }

    int BtnIdxGet(BtnSlotEquip btnCur)
    {
        for (int i = 0; i < mSlotEquips.Length; ++i)
            if (mSlotEquips[i] == btnCur)
                return i;

        // Reached when the button is not one of this window's equip slots.
        return -1;
    }

    public void PreviewRotReset()
    {
        // Copies the preview camera orientation of slot 0 to slots 1 and 2, so at least three
        // equip slots are needed.
        var camOrientation = mSlotEquips[0].avatarSetup.cameraOrientation;
        mSlotEquips[1].avatarSetup.cameraOrientation =
        mSlotEquips[2].avatarSetup.cameraOrientation = camOrientation;
    }

    public void SlotEquipLockedEval(OnLockedEvalCb EvalLocked)
    {
	    // The out argument overwrites this starting value on each call.
	    int lvlUnlocked = 1;
        for (int i = 0; i < mSlotEquips.Length; ++i)
        {
            var slotEquip = mSlotEquips[i];
            // Every slot is reset by Init before the check. Only the slots the callback reports as
            // locked end up LOCKED, labelled with the unlock text and level.
            mSlotEquips[i].Init();
			if(EvalLocked(i, out lvlUnlocked))
			{
                MonoBehaviour.print("LOCKKK");
	            slotEquip.StateSet(BtnSlotEquip.STATE.LOCKED);
                slotEquip.LblLockedSet(STR_DEF.UNLOCK_UNIT.StrGet() + lvlUnlocked);
			}
        }
    }

	public void SlotEquipUnlockEval(Func<int, bool> UnlockEval)
	{
		for(int i=0; i<mSlotEquips.Length; ++i)
		{
			var slotEquip = mSlotEquips[i];
			// Only slots that pass the check and are still locked become available.
			if(UnlockEval(i))
			{
				var state = slotEquip.curState;
				if(state != BtnSlotEquip.STATE.LOCKED)
					continue;

				slotEquip.StateSet(BtnSlotEquip.STATE.AVAILABLE);
			}
		}
	}

	public void OnSlotSelectEquipEval(Func<int, bool> OnEquipEval)
	{
		for(int i=0; i<mSlotEquips.Length; ++i)
		{
			var slotEquip = mSlotEquips[i];

			bool isLocked = slotEquip.curState == BtnSlotEquip.STATE.LOCKED;
			// The first locked slot ends the loop, so the slots after it keep their states.
			if(isLocked)
				return;

			// Slots that the check matches to the picked slot show as equipped; the others show as
			// available.
			if(OnEquipEval(i))
				slotEquip.StateSet(BtnSlotEquip.STATE.EQUIPPED);
			else
				slotEquip.StateSet(BtnSlotEquip.STATE.AVAILABLE);
		}
	}

	void OnInfoBack()
	{
		InfoClose();

		// Returns from the info panel to the detail page, undoing OnBtnInfo.
		mPageDetail.SetActive(true);

		if(mOnInfoBack != null)
			mOnInfoBack();
	}

	void InfoClose()
	{
		PreviewRotReset();
		mPanelInfo.gameObject.SetActive(false);
	}

	public void LblSet(LBL id, string txt)
    {
        var lbl = mLbls[(int)id];
        lbl.text = txt;

        // Passes the label to the same handler that the info panel raises through mOnLblUpdate.
        LblUpdate(lbl);
    }
}
