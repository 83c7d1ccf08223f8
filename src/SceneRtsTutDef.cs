/*
 * Runs the defence-setup tutorial as a chain of coroutine steps driven by a
 * StateMachine<Sequence>, where each step sets nextState when it finishes: intro, camera gestures,
 * moving and rotating the command centre, training and placing a GBAD, training attack units, then
 * loading the attack tutorial scene. Each step points an on-screen arrow at a target, shows a
 * label, and waits on a local flag that a temporary event handler sets; the handler is detached
 * once the flag flips. OnStart locks the equip slots the tutorial doesn't use, and the equip
 * windows feed equipped types back into the deploy panel. StuctureDeploySlotDef maps deploy slot
 * indices to structure types.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SceneRtsTutDef : SceneRtsTutBase 
{
    #region constants & enumerations
    private enum Sequence
    {
        SeqIntro,
        SeqCam,
        SeqPlaceBuilding,
        SeqDefTrainGBAD,
        SeqDefPlaceGBAD,
        SeqAtkTrain,
        SeqDone
    }

    /// <summary>
    /// Vertical or horizontal gap, in screen-camera units, between the arrow and the deploy panel
    /// or info panel button it points at.
    /// </summary>
    private const float OFFSET_PANEL_BTN = 0.1f;
    #endregion

    #region unity inspector variables
    [SerializeField] private PanelStructureInfo mPanelInfo;

    [Header("WINDOWS")]
    [SerializeField] private WndEquipUnit mWndEquipUnit;
    [SerializeField] private WndEquipGBAD mWndEquipGBAD;
    [SerializeField] private HUDPanelDeployDragStructure mPanelUnitDeploy;

    [SerializeField] private tk2dSprite mSpriteGesture;

    [SerializeField] private UnitStructure mStructureGBAD;
    [SerializeField] private UnitStructure mStructureAirHangar;
    [SerializeField] private UnitStructure mStructureCommandCenter;


    #endregion

    #region member variables
    private StateMachine<Sequence> mSequence;
    private RtsGameDefenceSetup mGame;
    #endregion

    #region base class overrides
    protected override void OnAwake()
    {
        base.OnAwake();

        mGame = mGameAbstract as RtsGameDefenceSetup;

        // Created in OnAwake but only started in OnStart, so the windows and event hooks below are
        // ready before SeqIntro runs.
        mSequence = new StateMachine<Sequence>(this, Sequence.SeqIntro);

        // Building both equip windows now lets OnStart lock their slots before either window is
        // first opened.
        mWndEquipUnit.wnd.ForceBuild();
        mWndEquipGBAD.wnd.ForceBuild();

        mGame.OnBtnStructureClicked += OnStructureBtnClicked;

        mWndEquipGBAD.mOnSlotEquipped += OnSlotEquippedGBAD;
    }

    protected override void OnStart()
    {
        // Only GBAD slot 0 stays selectable, matching the single GBAD trained in SeqDefTrainGBAD.
        for (int i = 1; i < GameDefs.DEPLOY_SLOT_MAX; i++)
        {
           mWndEquipGBAD.wnd.SlotSelectLockedSet(i, true);
        }

        // Unit slots 0 to 2 stay open, matching the three slots SeqTrainUnit walks through in
        // SeqAtkTrain.
        for (int i = 3; i < GameDefs.DEPLOY_SLOT_MAX; i++)
        {
           mWndEquipUnit.wnd.SlotSelectLockedSet(i, true);
        }

        // set all slot as empty
        for (int i = 0; i < GameDefs.DEPLOY_SLOT_MAX; i++)
        {
            mPanelUnitDeploy.SlotTypeSet(STRUCTURES.NONE, i);
        }

        mSequence.Start(Sequence.SeqIntro);

        // Hooked after the sequence starts; both windows share the same rule, with level numbers
        // from OnSlotLockEval.
        mWndEquipUnit.wnd.OnLockedEval = OnSlotLockEval;
        mWndEquipGBAD.wnd.OnLockedEval = OnSlotLockEval;
    }

    protected override void OnInputProcessUI(InputContext<RTSInputContext> input)
    {
        // Branches on the stored context rather than on the input argument; only the argument's
        // screen position is read.
        switch (mInputContext.curContext)
        {
            case RTSInputContext.IDLE:
                // With no gesture in progress, any slot picked earlier in the deploy panel is
                // dropped.
                mPanelUnitDeploy.ResetSelection();
                break;

            case RTSInputContext.DRAG_BEGIN:
                // The game learns which structure type is being dragged as soon as the drag
                // starts, possibly NONE.
                mGame.curSelectedStructTypeDef = mPanelUnitDeploy.curSelectedStruct;
                break;

            case RTSInputContext.DRAG:
                if (mPanelUnitDeploy.curSelectedStruct != STRUCTURES.NONE)
                {
                    // The screen position is converted through the 2D UI camera so it can be
                    // tested against the panel's bounds.
                    bool isInPanel = mPanelUnitDeploy.IsWithinBounds(tk2dCamera.Instance.ScreenCamera.ScreenToWorldPoint(input.scrnPosCur));

                    // The placement preview shows only while the finger is outside the panel, so
                    // dragging within the panel shows none.
                    mGame.StructureDeployDragPreviewShow(!isInPanel);
                }
                break;

            case RTSInputContext.SELECT:
                break;

            case RTSInputContext.DROP:
                break;
        }
    }
    #endregion

    /// <summary>
    /// Waits in two phases: first until the input context equals the requested gesture, then until
    /// it returns to IDLE, so the next step starts only after the gesture ends. OnUpdateCb runs
    /// once a frame in both phases and may be null.
    /// </summary>
    private IEnumerator WaitForGesture(RTSInputContext inputContext, Action OnUpdateCb = null)
    {
        bool gestureDone = false;
        while (gestureDone == false)
        {
            if (mInputContext.curContext == inputContext)
            {
                gestureDone = true;
            }

            if (OnUpdateCb != null)
            {
                OnUpdateCb();
            }
            yield return new WaitForEndOfFrame();
        }

        while (mInputContext.curContext != RTSInputContext.IDLE)
        {
            if (OnUpdateCb != null)
            {
                OnUpdateCb();
            }
            yield return new WaitForEndOfFrame();
        }
    }

	/// <summary>
	/// Teaches left rotation and then right rotation in turn. The arrow sits diagonally above and
	/// outward of each button at 45 or -45 degrees. Each phase ends when that exact button is
	/// released; releasing the other button does not count.
	/// </summary>
	private IEnumerator WaitForUnitRotate(string rotLContent, string rotRContent)
	{
		float offset = 0.07f;
		// REMOVE is disabled so the structure can't be deleted during the rotation lesson.
		mPanelInfo.BtnEnable(PanelStructureInfo.BTN.REMOVE, false);

		// ROTATE L
        bool isSequenceDone = false;
        Action<PanelStructureInfo.BTN> OnRotateDone = (PanelStructureInfo.BTN btn) =>
        {
            if (btn == PanelStructureInfo.BTN.ROT_L)
            {
                isSequenceDone = true;
            }
        };

        ArrowPosSet(mPanelInfo.BtnPosGet(PanelStructureInfo.BTN.ROT_L) + new Vector3(-offset, offset, 0), 45f);
        LblContentSet(rotLContent);

        mPanelInfo.mOnBtnRelease += OnRotateDone;
        while (isSequenceDone == false)
        {
            // Input forwarding to the game is switched off again on every frame of the wait, so
            // only the panel buttons react.
            mPumpInputToGame = false;
            yield return new WaitForEndOfFrame();
        }
        mPanelInfo.mOnBtnRelease -= OnRotateDone;



		// ROTATE R
        isSequenceDone = false;
        // The same flag and delegate variable are reused; the left handler was detached above, so
        // only the right handler is live here.
        OnRotateDone = (PanelStructureInfo.BTN btn) =>
        {
            if (btn == PanelStructureInfo.BTN.ROT_R)
            {
                isSequenceDone = true;
            }
        };

        ArrowPosSet(mPanelInfo.BtnPosGet(PanelStructureInfo.BTN.ROT_R) + new Vector3(offset, offset, 0), -45f);
        LblContentSet(rotRContent);

        mPanelInfo.mOnBtnRelease += OnRotateDone;
        while (isSequenceDone == false)
        {
            mPumpInputToGame = false;
            yield return new WaitForEndOfFrame();
        }
        mPanelInfo.mOnBtnRelease -= OnRotateDone;
        ArrowShow(false);
    }

    private void OnSlotEquippedGBAD(STRUCTURES equippedT, int slotIdx)
    {
        mPanelUnitDeploy.SlotTypeSet(equippedT, slotIdx);
    }

	/// <summary>
	/// Only slot 0 is unlocked. lvlUnlocked reports the level shown for a slot, slotIdx + 2: slot 0
	/// gives 2 and is open, while slot 3 gives 5 and is reported locked.
	/// </summary>
	private bool OnSlotLockEval(int slotIdx, out int lvlUnlocked)
	{
        lvlUnlocked = slotIdx + 2;
        if (slotIdx > 0)
        {
            return true;
        }
        return false;
	}

	#region sequence
    IEnumerator SeqIntro()
    {
        yield return StartCoroutine(WaitForMsg("Welcome to One Force: Reloaded!\nLet's begin the tutorial by setting up our defences."));
        mSequence.nextState = Sequence.SeqCam;
    }

    IEnumerator SeqCam()
    {
        // enable gesture sprite
        mSpriteGesture.gameObject.SetActive(true);
        Transform gestureT = mSpriteGesture.transform; 

        // Its curRatio drives the drag sprite's sweep below.
        Tween tween = new Tween(1f, true, Tween.TYPE.LINEAR_SIN, false);

        //1. drag gesture
        LblContentSet("Let's look into camera controls first. To pan the camera, touch and drag the screen.");
        mSpriteGesture.SetSprite(mSpriteGesture.GetSpriteIdByName("drag"));

        Action OnAnimate = () =>
        {
            Vector3 temp = gestureT.localPosition;
            // Maps the tween's 0..1 ratio onto a local x of -0.5 to 0.5, sweeping the hand sprite
            // across the screen.
            temp.x = -0.5f + tween.curRatio * 1f;
            gestureT.localPosition = temp;
            tween.Update(Time.deltaTime);
        };
        yield return StartCoroutine(WaitForGesture(RTSInputContext.DRAG, OnAnimate));



        //2. zoom gesture
        LblContentSet("To zoom in and out, pinch on the screen.");

        int pinchId = mSpriteGesture.GetSpriteIdByName("pinch");
        int spreadId = mSpriteGesture.GetSpriteIdByName("spread");
        gestureT.localPosition = Vector3.zero;
        mSpriteGesture.SetSprite(pinchId);
        // Starting at 0.35 rather than 0 makes the first swap to the spread sprite come about 0.4
        // s in; after that, pinch and spread alternate roughly every 0.75 s.
        float elapsedTime = 0.35f;
        bool pinch = true;
        OnAnimate = () =>
        {
            if (elapsedTime > 0.75f)
            {
                pinch = !pinch;
                mSpriteGesture.SetSprite(pinch ? pinchId : spreadId);
                elapsedTime = 0;
            }
            else
            {
                elapsedTime += Time.deltaTime;
            }
        };
        yield return StartCoroutine(WaitForGesture(RTSInputContext.CAM_ZOOM, OnAnimate));

        mSpriteGesture.gameObject.SetActive(false);

        mSequence.nextState = Sequence.SeqPlaceBuilding;
    }
    
	IEnumerator SeqPlaceBuilding()
	{
        LblContentSet("Good, now let's look into structure positioning.");

        // camera movement
        yield return StartCoroutine(WaitForCameraMove(mStructureCommandCenter.transform, 0.75f, -1f));

        // wait for structure to be selected
        bool isSequenceDone = false;
        Action<AbstractRTSObject> OnStructure = (structure) =>
        {
            print("SELECT:" + structure);
            // Only a tap on the command centre itself ends this wait; other selections are logged
            // and ignored.
            if (structure == mStructureCommandCenter)
            {
                isSequenceDone = true;
            }
        };

        // The camera context stays off while waiting for the tap and is turned back on once the
        // command centre is selected.
        mGame.contextCam.enabled = false;
        LblContentSet("Tap on the structure");
        ArrowPosSetWorld(mStructureCommandCenter.position, offset:new Vector3(0f, 300f, 0f));
        mGame.mOnAbstractObjectSelected += OnStructure;
        while (isSequenceDone == false)
        {
            yield return new WaitForEndOfFrame();
        }
        mGame.mOnAbstractObjectSelected -= OnStructure;
        mGame.contextCam.enabled = true;


        // wait for structure to be deployed
        isSequenceDone = false;
        // Rotation buttons are held disabled during the drag step and re-enabled just before the
        // rotation lesson.
        mPanelInfo.BtnEnable(PanelStructureInfo.BTN.ROT_L, false);
        mPanelInfo.BtnEnable(PanelStructureInfo.BTN.ROT_R, false);
        ArrowShow(false);

        LblContentSet("Now drag the structure to your desired location.");
        Action OnPlaced = () =>
        {
            isSequenceDone = true;
        };

        mGame.mOnStructurePlaced += OnPlaced;
        while (isSequenceDone == false)
        {
            yield return new WaitForEndOfFrame();
        }
        mGame.mOnStructurePlaced -= OnPlaced;

		// camera movement
        yield return StartCoroutine(WaitForCameraMove(mStructureCommandCenter.transform, 0.75f, 15f));

        mPanelInfo.BtnEnable(PanelStructureInfo.BTN.ROT_L, true);
        mPanelInfo.BtnEnable(PanelStructureInfo.BTN.ROT_R, true);

        yield return StartCoroutine( WaitForUnitRotate(
            "To rotate the structure clockwise, press and hold this button.",
            "To rotate the structure anti-clockwise, press and hold this button."));

        yield return StartCoroutine( WaitForMsg("Well done, now let's look into our defensive setup."));

        mSequence.nextState = Sequence.SeqDefTrainGBAD;
    }

    IEnumerator SeqDefTrainGBAD()
    {
        LblContentSet("Let's train a GBAD unit. Tap on this structure (GBAD depot).");

        // Trains into a single GBAD slot, the only one OnStart left unlocked in the GBAD window.
        yield return StartCoroutine(SeqTrainUnit(true, 1));

        mSequence.nextState = Sequence.SeqDefPlaceGBAD;
    }

    IEnumerator SeqDefPlaceGBAD()
    {
        bool isSequenceDone = false;
        // Unit selection is off while the GBAD is dragged from the deploy panel and is turned back
        // on after the closing message.
        mGame.UnitSelectContextEnabled(false);

        // Slot 0 of the deploy panel holds the GBAD that OnSlotEquippedGBAD put there.
        ArrowPosSet(mPanelUnitDeploy.SlotPosGet(0) + new Vector3(0f, OFFSET_PANEL_BTN, 0f));
        LblContentSet("Now let's place the GBAD. Drag the GBAD to the desired location");

        Action<UnitStructure> OnStructureDeployed = (structure) =>
        {
            isSequenceDone = true;

            // After deployment the arrow moves to the placed structure, and it stays there until
            // the message below is dismissed.
            ArrowPosSetWorld(structure.position, offset: new Vector3(0f, 50f, 0f));
        };

        mGame.OnStructureDeployed += OnStructureDeployed;
        while (isSequenceDone == false)
        {
            yield return new WaitForEndOfFrame();
        }
        mGame.OnStructureDeployed -= OnStructureDeployed;

        yield return StartCoroutine(WaitForMsg("Well done, you have placed a GBAD for defence. Now let's move on to our attack force."));

        ArrowShow(false);
        mSequence.nextState = Sequence.SeqAtkTrain;
        mGame.UnitSelectContextEnabled(true);
    }

    IEnumerator SeqAtkTrain()
    {
        LblContentSet("Let's train some attack units. Tap on this structure (Aircraft Hangar)");

        // Three slots are trained, matching the unit slots OnStart left unlocked.
        yield return StartCoroutine(SeqTrainUnit(false, 3));

        ArrowShow(false);
        mGame.UnitSelectClear();
        mSequence.nextState = Sequence.SeqDone;
    }

    IEnumerator SeqDone()
    {
        // Moves the camera to the hangar while keeping the current zoom level.
        mGame.contextCam.ZoomTarget(mStructureAirHangar.transform.position, mGame.contextCam.zoomCur, 30f);

        yield return StartCoroutine(WaitForMsg("Well done, our attack force is now ready. Let's begin attacking."));

        SceneMgr.Instance.overlayColor = Color.white;
        SceneMgr.Instance.SetNextScene("SceneRTSTutorialAtk", SceneMgr.TRANSITION.FADE);
        // Keeps this step alive, without setting nextState, until the state machine stops updating
        // during the scene change.
        while (mSequence.isUpdating)
        {
            yield return new WaitForEndOfFrame();
        }
    }

	/// <summary>
	/// Shared training walkthrough for both equip windows; isGBAD chooses the window, the info
	/// panel button and the structure to point at. The player selects the structure, opens the
	/// window, and then, for each slot from 0 to numSlotsToEquip - 1, selects the slot, equips item
	/// 0 and presses done. With 3 slots the labels read slot 1, 2 and 3.
	/// </summary>
	IEnumerator SeqTrainUnit(bool isGBAD, int numSlotsToEquip)
	{
        bool isSequenceDone = false;

        WndEquip wndEquip = isGBAD ? mWndEquipGBAD.wnd : mWndEquipUnit.wnd;
        PanelStructureInfo.BTN btnPanel = isGBAD ? PanelStructureInfo.BTN.EQUIP_GBAD : PanelStructureInfo.BTN.EQUIP_JET;
        Transform trans = isGBAD ? mStructureGBAD.transform : mStructureAirHangar.transform;

		// camera movement
		yield return StartCoroutine(WaitForCameraMove(trans, 0.75f, -1f));
        mGame.contextCam.enabled = false;

        // waiting for gbad to be selected
        ArrowPosSetWorld(trans.position, offset: new Vector3(0f, 200f, 0f));

        // Any selected object ends this wait, not only the target structure.
        Action<AbstractRTSObject> OnUnitSelected = (rtsObj) =>
        {
            isSequenceDone = true;
        };

        mGame.mOnAbstractObjectSelected += OnUnitSelected;
        while (isSequenceDone == false)
        {
            yield return new WaitForEndOfFrame();
        }
        mGame.mOnAbstractObjectSelected -= OnUnitSelected;


        // equip slot 1
        ArrowPosSet(mPanelInfo.BtnPosGet(btnPanel) + new Vector3(OFFSET_PANEL_BTN, 0f, 0f), -90f);
        LblContentSet("Click on the training button.");

        isSequenceDone = false;
        // Only the open transition counts; a close transition leaves the flag unset.
        Action<bool> OnTransitionDone = (transIn) =>
        {
            if (transIn)
            {
                isSequenceDone = true;
            }
        };

        wndEquip.OnTransitionEnd += OnTransitionDone;
        while (isSequenceDone == false)
        {
            // Game input is blocked until the window has fully opened, then restored below.
            mPumpInputToGame = false;
            yield return new WaitForEndOfFrame();
        }
        mPumpInputToGame = true;
        wndEquip.OnTransitionEnd -= OnTransitionDone;



        int curSlot = 0;
        int totalSlots = numSlotsToEquip;
        // All tutorial slots start disabled and are enabled one at a time, so the player can only
        // choose the slot being taught.
        for (int i = 0; i < totalSlots; i++)
        {
            wndEquip.BtnSlotSelectEnable(i, false);
        }
        while (curSlot < totalSlots)
        {
            Vector3 slotSelectPos = wndEquip.BtnSlotSelectPosGet(curSlot) + new Vector3(0, 0.23f, 0);
            wndEquip.BtnSlotSelectEnable(curSlot, true);
            LblContentSet("Now click on slot " + (curSlot+1)  + ".");

            isSequenceDone = false;
            ArrowPosSet(slotSelectPos);
            Action<int> OnSlotSelect = (int slotIdx) =>
            {
                isSequenceDone = true;
            };

            wndEquip.mOnSlotSelectClick += OnSlotSelect;
            while (isSequenceDone == false)
            {
                yield return new WaitForEndOfFrame();
            }
            wndEquip.mOnSlotSelectClick -= OnSlotSelect;

            LblContentSet("Click to equip.");
            isSequenceDone = false;

            tk2dUIItem btnDone = wndEquip.BtnGet(WndEquip.BTN.BTN_EQUIP_DONE);
            // The done button is disabled until the equip click, so the window can't be left
            // before the slot is filled.
            btnDone.enabled = false;

            // Only equip button 0 is offered for every slot.
            wndEquip.BtnSlotEquipEnable(0, true);

            ArrowPosSet(wndEquip.BtnSlotEquipPosGet(0) +new Vector3(0f, -0.2f, 0f), 180f);
            Action<int> OnEquip = (int equipIdx) =>
            {
                print("EQUIPP:" + equipIdx);
                isSequenceDone = true;
            };

            wndEquip.mOnEquipClick += OnEquip;
            while (isSequenceDone == false)
            {
                yield return new WaitForEndOfFrame();
            }
            wndEquip.mOnEquipClick -= OnEquip;

            LblContentSet("Click done to return.");
            wndEquip.BtnSlotEquipEnable(0, false);
            btnDone.enabled = true;
            ArrowPosSet(btnDone.transform.position + new Vector3(-0.22f, 0f, 0f), 90f);


            isSequenceDone = false;
            Action OnDone = () =>
            {
                isSequenceDone = true;
            };

            btnDone.OnClick += OnDone;
            while (isSequenceDone == false)
            {
                yield return new WaitForEndOfFrame();
            }
            btnDone.OnClick -= OnDone;

            // The finished slot is disabled again before the next one is enabled.
            wndEquip.BtnSlotSelectEnable(curSlot, false);
            ArrowPosSet(slotSelectPos);

            curSlot++;
        } 
        string msg = isGBAD ? "You have equipped a GBAD." : "You have equipped an Apache unit.";
        yield return StartCoroutine(WaitForMsg(msg));
        // Closes the window here and restores camera control, which was turned off after the
        // camera move.
        wndEquip.WndClose();
        mGame.contextCam.enabled = true;
	}
    #endregion

	/// <summary>
	/// Handles info panel buttons for any structure: the two equip buttons hide the arrow and open
	/// their window, and other buttons do nothing.
	/// </summary>
	private void OnStructureBtnClicked(AbstractRTSObject rtsObj, PanelStructureInfo.BTN btnType)
	{
        switch (btnType)
        {
            case PanelStructureInfo.BTN.EQUIP_JET:
                ArrowShow(false);
                mWndEquipUnit.wnd.WndOpen();
                break;

            case PanelStructureInfo.BTN.EQUIP_GBAD:
                ArrowShow(false);
                mWndEquipGBAD.wnd.WndOpen();
                break;

            case PanelStructureInfo.BTN.REMOVE:
                break;
        }
	}

    #region unused
	protected override void OnNextScene(string scene)
	{
	}
    #endregion
}

/// <summary>
/// Deploy slots whose candidates are all structures held by the unit manager facade.
/// </summary>
public class StuctureDeploySlotDef : DeploySlot<UnitStructure>
{
    private UnitMgrFacade mUnitMgrFacade;

	public StuctureDeploySlotDef(int maxSlot, UnitMgrFacade facade) : base(maxSlot)
	{
        mUnitMgrFacade = facade;
	}

    protected override UnitStructure[] CollectionGet()
    {
        return mUnitMgrFacade.structuresAll.ToArray();
    }

    /// <summary>
    /// Returns NONE for index -1, which means no slot, and for empty slots; otherwise returns the
    /// type of the structure in that slot.
    /// </summary>
    public STRUCTURES SlotTypeGet(int slotIdx)
    {
        if (slotIdx == -1)
        {
            return STRUCTURES.NONE;
        }

        if( mDeploySlots[slotIdx] == null )
        {
            return STRUCTURES.NONE;
        }
        return mDeploySlots[slotIdx].type;
    }
}
