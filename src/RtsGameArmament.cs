/*
 * Runs an armament-loading round in which a jet's slots must be filled with the right armament
 * types. OnInit parses the JSON config and picks a random loadout. Start reads that loadout's
 * masks, so OnInit must run first. Drag events from DragDropFacade drive the slot hints, the item
 * colour and the OnItmDropped event. ArmamentEval scores the placed types and counts correct
 * answers. Phase changes are requests written to mState.nextState, and each STATE value has a
 * coroutine of the same name. The timer's countdown ends the round.
 */
using System.Collections;
using UnityEngine;

public class RtsGameArmament :RtsGameMissionBase {
	[SerializeField]
	[Header("DragDrop Items")]
	private DragDropFacade mDragDrop;
	[SerializeField]
	private Transform mContainerDragItm;
	[SerializeField]
	private OffScreenSlide mDragItmPanelL;
	[SerializeField]
	private OffScreenSlide mDragItmPanelR;
	[SerializeField]
	[Header("Components")]
	private TransformLerp mCamLerp;
	[SerializeField]
	private TransformLerp mDirLight;
	[SerializeField]
	private TransformLerp mMissleContainer;
	[SerializeField]
	private JetPlaneContainer mJetContainer;
	private StateMachine<STATE> mState;
	public event System.Action<DropItmArmament,ARMAMENT> OnItmDropped;
	public event System.Action OnGameBegin;
	/// <summary>
	/// Removing the handler before adding it means a handler already subscribed once stays
	/// subscribed once and does not stack a second copy.
	/// </summary>
	public event System.Action OnJetNextDone {
		add { mJetContainer.OnNextDone -= value; mJetContainer.OnNextDone += value; }
		remove { mJetContainer.OnNextDone -= value; }
	}
	public DropItmArmament[] dropItmsCur { get { return mJetContainer.dropItmsCur; } }
	public DragItmArmament[] dragItms { get { return mDragItms; } }
	[SerializeField]
	[Header("CFG")]
	private TextAsset mCfgJson;
	private DragItmArmament[] mDragItms;
	private CfgArmamentCollection mCfgCollection;
	public string loadOutCurName { get { return mCfgCollection.cfgCurName; } }
	public int correctCount { get { return mCorrectCnt; } }

	private int mCorrectCnt = 0;
	void Awake() {
		mDragDrop = GetComponentInChildren<DragDropFacade>();
		mDragDrop.OnDragBegin += OnItmDragBegin;
		mDragDrop.OnDragged += OnItmDragged;
		mDragDrop.OnDropped += OnItmDroppedCb;
		mDragDrop.OnDragEnd += OnItmDragDone;
		// Builds the state machine here so the intro state is running before any external call
		// sets nextState.
		mState = new StateMachine<STATE>(this, STATE.StateIntro);
		mState.Start(STATE.StateIntro);
		mJetContainer.OnNextDone += OnJetNextDoneCb;
	}
	protected override void OnInit() {
		// Start reads mCfgCollection.masks, so this deserialisation and the random pick must
		// happen before Start.
		mCfgCollection = JsonCfg<CfgArmamentCollection>.JsonDeserialize(mCfgJson.text);
		mCfgCollection.Init();
		mCfgCollection.RandCfgSet();
	}
	protected override void Start() {
		mJetContainer.SlotMaskSet(mCfgCollection.masks);
		mDragItms = mContainerDragItm.GetComponentsInChildren<DragItmArmament>();
		mDragDrop.dragItms = mDragItms;
		mDragDrop.dropItms = mJetContainer.dropItmsCur;
		// Hides the drag items until the camera move in StateGameBegin finishes and shows them
		// again.
		mContainerDragItm.gameObject.SetActive(false);
		timer.mOnUpdate += OnCountDownArm;
	}
	public override void InputProcessGame(InputContext<RTSInputContext> inputContext) {
		mDragDrop.InputProcess(inputContext);
	}
	public void GameBegin() {
		mState.nextState = STATE.StateGameBegin;
	}
	//Drag and Drop Event
	#region DRAG_DROP
	public bool ArmamentEval() {
		// Moves to StateArmEval before scoring, which keeps dragging in its current enabled state
		// until JetNext.
		mState.nextState = STATE.StateArmEval;
		bool result = mCfgCollection.ArmamentEval(mJetContainer.dropItmsCurType);
		if (!result) {
			// On a wrong answer, replaces the jet's current slots with what the config's
			// ArmamentGet returns. A right answer only raises the count used at time-out.
			mJetContainer.SlotCurSet(mCfgCollection.ArmamentGet());
		} else {
			mCorrectCnt++;
		}
		return result;
	}
	public void JetNext() {
		mState.nextState = STATE.StateItmNxt;
	}
	public int DropSlotIdxGet(DropItmArmament itm) {
		return mJetContainer.SlotCurIdxGet(itm);
	}
	public void DropSlotRemove(int idx) {
		mJetContainer.SlotCurGet(idx).ItmRemove();
	}
	private void OnJetNextDoneCb() {
		mState.nextState = STATE.StateGame;
	}
	private void OnItmDroppedCb(IDroppable drop,IDraggable itm) {
		// Clears the slot highlighting set in OnItmDragBegin once an item lands.
		mJetContainer.SlotHintReset();
		DragItmArmament itmArm = itm as DragItmArmament;
		DropItmArmament dropArm = drop as DropItmArmament;
		if (OnItmDropped != null) OnItmDropped(dropArm, itmArm.type); 
	}
	private void OnItmDragBegin(IDraggable itmDrag) {
		DragItmArmament itm = itmDrag as DragItmArmament;
		if (itm != null) {
			mJetContainer.SlotHintSet(itm.type);
		}
	}
	private void OnItmDragDone(IDraggable obj) {
		mJetContainer.SlotHintReset();
	}
	private void OnItmDragged(IDraggable itmDrag,Vector3 pos) {
		DragItmArmament itm = itmDrag as DragItmArmament;
		if (itm != null) {
			// Gives live feedback while dragging: green when the item is over a drop target, red
			// otherwise.
			itm.color = (mDragDrop.IsDragItmWithinDrop(itmDrag)) ? Color.green : Color.red;
		}
	}
	#endregion

	private void OnCountDownArm(int curTime) {
		if(curTime <= 0) {
			mState.nextState = STATE.StateGameEnd;
			// Any correct evaluation counts as a win. With mCorrectCnt at 1 the result is SUCCESS,
			// and at 0 it is FAIL.
			if (mCorrectCnt > 0) GameEndSet(GAME_END.SUCCESS);
			else GameEndSet(GAME_END.FAIL);
		}
	}
	private enum STATE { StateIntro,StateGameBegin,StateGame,StateGameEnd,StateArmEval,StateItmNxt}
	IEnumerator StateIntro() {
		while (mState.isUpdating) {
			yield return new WaitForEndOfFrame();
		}
	}
	IEnumerator StateGameBegin() {
		//Cam LookAt
		mCamLerp.DestSet(new Vector3(0, -398, 0));
		mDirLight.RotSet(new Vector3(-35, -90, 0));
		mMissleContainer.DestSet(new Vector3(0, 2.1f, -200));
		System.Action OnSlideDone = () => {
			if (OnGameBegin != null) OnGameBegin();
			mState.nextState = STATE.StateGame;
		};
		System.Action<float> OnLerp =(float curRatio) => {
			// Keeps the camera aimed at the jet on every lerp step.
			mCamLerp.transform.LookAt(mJetContainer.transform);
		};
		System.Action OnLerpDone = () => {
			mContainerDragItm.gameObject.SetActive(true);

			// Only the left panel's completion moves on to StateGame. Both panels start sliding
			// together.
			mDragItmPanelL.OnDone += OnSlideDone;
			mDragItmPanelL.SlideStart(OffScreenSlide.SIDE.LEFT);
			mDragItmPanelR.SlideStart(OffScreenSlide.SIDE.RIGHT);
		
			mMissleContainer.gameObject.SetActive(false);
		};
		mCamLerp.OnLerp += OnLerp;
		mCamLerp.OnLerpDone += OnLerpDone;
		while (mState.isUpdating) {
			yield return new WaitForEndOfFrame();
		}
		// Unhooks the lerp callbacks when this state ends, so later lerps of the same camera do
		// not re-run them.
		mCamLerp.OnLerp -= OnLerp;
		mCamLerp.OnLerpDone -= OnLerpDone;
	}
	IEnumerator StateGame() {
		// Dragging is enabled only in this state. StateGameEnd and StateItmNxt turn it off.
		mDragDrop.enabled = true;
		while (mState.isUpdating) {
			yield return new WaitForEndOfFrame();
		}
	}
	IEnumerator StateGameEnd() {
		mDragDrop.enabled = false;
		while (mState.isUpdating) {yield return new WaitForEndOfFrame();}
	}
	IEnumerator StateArmEval() {
		while (mState.isUpdating) {
			yield return new WaitForEndOfFrame();
		}
	}
	IEnumerator StateItmNxt() {
		// Picks a new loadout and advances the jet. When the jet reports it is done,
		// OnJetNextDoneCb requests StateGame.
		mCfgCollection.RandCfgSet();
		mJetContainer.Next();
		mDragDrop.enabled = false;
		while (mState.isUpdating) {yield return new WaitForEndOfFrame();
		}
		// Runs after the state has been left, so the drop targets point at the new jet's slots
		// before play resumes.
		mDragDrop.dropItms = mJetContainer.dropItmsCur;
		mJetContainer.SlotPrevReset();
	}
}
