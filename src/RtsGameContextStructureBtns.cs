/*
 * Drives the info panel for a selected structure or decoration, and the VP collect button shown
 * over the command center. Selection messages set up the panel's buttons through a per-type
 * bitmask. Held rotate buttons send ON_RTS_OBJ_ROTATE with growing speed. Clicks are passed on
 * through mOnBtnClicked only while placement is valid. Selecting the command center while its VP
 * button is visible collects at once instead of opening the panel.
 */
using UnityEngine;

public class RtsGameContextStructureBtns : RtsGameContext {
    public RtsGameContextStructureBtns() {}

    [SerializeField] PanelStructureInfo mPanelInfo;

    [SerializeField] BtnResourceTimeSpan mBtnResVp;

    public event System.Action<AbstractRTSObject, PanelStructureInfo.BTN> mOnBtnClicked;
    /// <summary>
    /// Subscriptions go straight to the button's own event, so mBtnResVp must be assigned.
    /// </summary>
    public event System.Action<int> OnVpCollect {
        add { mBtnResVp.mOnCollect += value; }
        remove { mBtnResVp.mOnCollect -= value; }
    }

    public Vector3 btnResourceCollectVpPos { get { return mBtnResVp.transform.position; } }
    //===========================================
    //  MonoBehaviours
    //===========================================
    void OnEnable() {
        // Enabling and disabling this context shows and hides the VP button.
        if (mBtnResVp != null) {
            mBtnResVp.show = true;
            mBtnResVp.evalShow = true;
        }
    }

    void OnDisable() {
        if (mBtnResVp != null) {
            mBtnResVp.show = false;
            mBtnResVp.evalShow = false;
        }
    }

    public override void Init(UnitMgrFacade facade, RtsGameContextMain parent) {
        base.Init(facade, parent);
        mUnitMgrFacade.OnStructureCreated += OnStructureCreated;

        mPanelInfo.mOnBtnClick += OnPanelInfoClick;
        mPanelInfo.mOnBtnDown += OnPanelInfoDown;
        // Down and hold share a handler, so rotation repeats for every hold event.
        mPanelInfo.mOnBtnHold += OnPanelInfoDown;
    }

    public void BtnResourceVpInit(string dateTimeStart, int resPerHOur, int resCap) {
        mBtnResVp.Init(dateTimeStart, resPerHOur, resCap);
    }

    public int BtnResourceVpCollect() {
        return mBtnResVp.Collect();
    }

    public void BtnResourceVpUpdate(int vpGen, int vpCap) {
        mBtnResVp.resourcesPerHour = vpGen;
        mBtnResVp.resourcesCap = vpCap;
    }

    void OnStructureCreated(UnitStructure curStruct) {
        if (curStruct.type == STRUCTURES.COMMAND_CENTER && mBtnResVp != null) {
            mBtnResVp.gameObject.SetActive(true);
            // The button follows the command center 200 units above it.
            mBtnResVp.TransformFollowSet(curStruct.transform, curStruct.renderers, new Vector3(0, 200.0f, 0));
        }
    }

    /// <summary>
    /// Grows while rotate buttons are held and is reset to 1 on IDLE input.
    /// </summary>
    float mRotMultiplier = 1.0f;
    //===========================================
    //  RtsGameContext
    //===========================================
    public override void InputProcessGame(InputContext<RTSInputContext> inputContext){
        if (inputContext.curContext == RTSInputContext.IDLE) {
            mRotMultiplier = 1.0f;
        }
    }

    public override void InputProcessUI(InputContext<RTSInputContext> inputContext){
    }

    public override object ProcessMsg(RtsGameContextMain.MSG msg, params object[] param){
        object nRes = base.ProcessMsg(msg, param);
        switch(msg){
            case RtsGameContextMain.MSG.ON_RTS_OBJ_SELECTED:{
                SelectionEval(param[0]);
            }break;
            case RtsGameContextMain.MSG.ON_RTS_OBJ_DESELECTED:{
                mPanelInfo.gameObject.SetActive(false);
                mSelectedCur = null;

                if (mBtnResVp != null) {
                    mBtnResVp.evalShow = true;
                }
            }break;
        }
        return nRes;
    }

    AbstractRTSObject mSelectedCur;
	void SelectionEval(object rtsObject) {
        // Set for any AbstractRTSObject, so decorations are also passed to mOnBtnClicked.
        mSelectedCur = rtsObject as AbstractRTSObject;

        UnitStructure structureSelected = rtsObject as UnitStructure;
        if (structureSelected != null) {
            mSelectedCur = structureSelected;
            BtnSetup(structureSelected);
        } else {
            RtsObjectDeco deco = rtsObject as RtsObjectDeco;
            if (deco != null) {
                BtnSetup(deco);
                return;
            }
        }
	}

    void BtnSetup(RtsObjectDeco curDeco) {
        mPanelInfo.BtnSetup(curDeco.transform, curDeco.renderers, 16, curDeco.size);
    }

    void BtnSetup(UnitStructure curStruct) {
        // Collects, then clears the selection, so the panel is not opened.
        if (curStruct.type == STRUCTURES.COMMAND_CENTER && mBtnResVp != null && mBtnResVp.gameObject.activeSelf && mBtnResVp.isVisible) {
            //directly collect if possible
            mBtnResVp.Collect();

            //clear selection
            mParentEntity.ProcessMsg(RtsGameContextMain.MSG.SELECTION_CLEAR);
            return;
        }

        // Types not listed in the switch keep mask 0 and no height shift.
        short bitInfoBtns = 0;
        float shiftHeight = 0;
        
        if (mBtnResVp != null) {
            // Shown by default and hidden only for the command center case below; deselection
            // shows it again.
            mBtnResVp.evalShow = true;
        }

        switch(curStruct.type){
            case STRUCTURES.COMMAND_CENTER:{
                bitInfoBtns |= 2;
                
                if (mBtnResVp != null) {
                    mBtnResVp.evalShow = false;
                }
            }break;
            case STRUCTURES.AIR_CRAFT_HANGAR:{
                shiftHeight = 200.0f;
                bitInfoBtns |= 10;
            }break;
            case STRUCTURES.GBAD_DEPOT:{
                shiftHeight = 150.0f;
                bitInfoBtns |= 6;
            }break;
            case STRUCTURES.GROUND_CONTROL_STATION:{
                bitInfoBtns |= 2;
            }break;
            case STRUCTURES.SERVICE_HANGAR:{
                shiftHeight = 100.0f;
                bitInfoBtns |= 2;
            }break;
            case STRUCTURES.GBAD_SPYDER:
            case STRUCTURES.GBAD_IGLA:
            case STRUCTURES.GBAD_IHAWK:{
                shiftHeight = 100;
                bitInfoBtns |= 17;
            }break;
        }
        mPanelInfo.BtnSetup(curStruct.transform, curStruct.renderers, bitInfoBtns, shiftHeight);
    }

    void OnPanelInfoDown(PanelStructureInfo.BTN btn) {
		// Speed uses the multiplier from before this call. With smoothDeltaTime 0.016 and
		// multiplier 1, it is 0.016*20*1 = 0.32. The multiplier then rises by 0.02 per event and
		// reaches its cap of 9 after 400 events. ROT_R negates the value.
		float rotSpeed = Time.smoothDeltaTime * 20.0f * mRotMultiplier;
        switch (btn) {
            case PanelStructureInfo.BTN.ROT_L:
            case PanelStructureInfo.BTN.ROT_R: {
                mRotMultiplier = Mathf.Clamp(mRotMultiplier + 0.02f, 1.0f, 9.0f);
                if (btn == PanelStructureInfo.BTN.ROT_R) {
                    rotSpeed = -rotSpeed;
                }
                mParentEntity.ProcessMsg(RtsGameContextMain.MSG.ON_RTS_OBJ_ROTATE, rotSpeed);
            } break;
        }
    }

    void OnPanelInfoClick(PanelStructureInfo.BTN btn) {
        // Clicks are dropped while the parent reports the current placement invalid.
        bool placeable = (bool)(mParentEntity.ProcessMsg(RtsGameContextMain.MSG.IS_STRUCTURE_PLACEABLE));
        if (!placeable) {
            return;
        }

        if (mOnBtnClicked != null) {
            mOnBtnClicked(mSelectedCur, btn);
        }
    }
}
