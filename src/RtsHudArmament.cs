/*
 * HUD for the armament game: it overlays a frame on each drop slot of the current plane and shows
 * drag labels over world positions. It exposes the done and next buttons as events and reports
 * slot deletions by index. World points go through the main camera to screen space, then through
 * the tk2d UI camera back to world space.
 */
using UnityEngine;
using Activate.Unity.Obsolete.tk2d;

public class RtsHudArmament : RtsHudMissionBase
{
	[SerializeField] private tk2dCamera mCamUI;
	[SerializeField] private tk2dUIItem mBtnDone;
	[SerializeField] private tk2dUIItem mBtnNxt;

	[SerializeField] private GameObject mDropSlotContainer;

	[EnumArrayMapAttribute(typeof(ARMAMENT))]
	[SerializeField] private tk2dTextMesh[] mLblDragItms;

	[Header("Labels")]
	[SerializeField] private tk2dTextMesh mLblScore;

	[Header("DEBUG")]
	[SerializeField] private tk2dTextMesh mLblFps;

	private HUDDropSlot[] mDropSlots;
	private Camera mTk2dCam;

	#region Interface
	public event System.Action OnBtnDone {
		add {
			// Removing before adding keeps a handler from being attached twice when it subscribes
			// again.
			mBtnDone.OnClick -= value;
			mBtnDone.OnClick += value;
		}
		remove {
			mBtnDone.OnClick -= value;
		}
	}

	public event System.Action OnBtnNxt {
		add {
			mBtnNxt.OnClick -= value;
			mBtnNxt.OnClick += value;
		}
		remove {
			mBtnNxt.OnClick -= value;
		}
	}

	public event System.Action<int> OnDropSlotDelete;

	public bool dropSlotShow {
		set {
			mDropSlotContainer.SetActive(value);
			// The done button shows and hides together with the slot frames.
			mBtnDone.gameObject.SetActive(value);
		}
	}

	public bool btnNxtShow {
		get {
			return mBtnNxt.gameObject.activeSelf;
		}

		set {
			mBtnNxt.gameObject.SetActive(value);
		}
	}
	#endregion

	#region Overrides
	void Awake() {
		mTk2dCam = mCamUI.GetComponent<Camera>();
		// Inactive ones too: SceneRtsGameArmament.OnAwake may hide the container before this Awake.
		mDropSlots = mDropSlotContainer.GetComponentsInChildren<HUDDropSlot>(true);
		for(int i = 0; i< mDropSlots.Length; i++) {
			mDropSlots[i].OnBtnDelete += OnDropSlotDeleteCb;
		}

		mLblFps.gameObject.SetActive(false);
	}
	#endregion

	#region Callback
	void OnDropSlotDeleteCb(HUDDropSlot curSlot) {
		// Holds the slot's position in mDropSlots, or -1 if it is not there.
		int idx = -1;
		for(int i = 0; i < mDropSlots.Length; i++) {
			if(mDropSlots[i] == curSlot) {
				idx = i;
				break;
			}
		}

		if(OnDropSlotDelete != null) {
			OnDropSlotDelete(idx);
		}
	}
	#endregion

	#region Public
	public void DragItmLblSet(ARMAMENT type, Vector3 itmWorldPos) {
		// mLblDragItms is laid out by ARMAMENT value, so the enum's int value picks the label.
		tk2dTextMesh lbl = mLblDragItms[(int)type];
		WorldToUIPosSet(lbl.transform, itmWorldPos);
		lbl.text = type.ToString();
		lbl.gameObject.SetActive(true);
	}

	public void DropSlotReset() {
		for(int i = 0; i < mDropSlots.Length; i++) {
			mDropSlots[i].Reset();
		}
	}

	public void DropSlotLblSet(int idx, ARMAMENT type) {
		HUDDropSlot slot = mDropSlots[idx];
		slot.lbl = type.ToString();
	}

	public void DropSlotDraw(DropItmArmament[] dropItms) {
		// Loops over the HUD slots, so dropItms must have at least that many entries; HUD slot i
		// frames drop slot i.
		for(int i = 0; i < mDropSlots.Length; i++) {
			DropItmArmament dropItm = dropItms[i];
			Vector2 screenPos = (Vector2)Camera.main.WorldToScreenPoint( dropItm.transform.position );
			Vector3 pos = mCamUI.UnityCamera.ScreenToWorldPoint(screenPos);
			// The scale override depends only on screen size, so it is the same for every slot.
			Vector2 uiScale = mCamUI.GetScaleForOverride(Screen.width, Screen.height);

			HUDDropSlot dropSlot = mDropSlots[i];
			dropSlot.position = pos;
			dropSlot.Draw(dropItm.bounds, uiScale);
		}
	}

	public void LblScoreSet(int score) {
		mLblScore.text = "Score:" + score;
	}
	#endregion

	#region Private
	private void WorldToUIPosSet(Transform uiItm, Vector3 target) {
		Vector3 screenPos = Camera.main.WorldToScreenPoint(target);
		Vector3 pos = mTk2dCam.ScreenToWorldPoint(screenPos);
		// Keeps the label's own z so its depth in the UI is unchanged.
		pos.z = uiItm.position.z;
		uiItm.position = pos;
	}
	#endregion
}
