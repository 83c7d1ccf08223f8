/*
 * Sets up a mission result modal in one of three ways: success, out of time or failure. Each init
 * activates one MODE object, writes labels, and chooses between the try-again-and-return buttons
 * and a lone return button. Button clicks are forwarded to mOnBtnClicked subscribers.
 */
using UnityEngine;
using System;

public class WndGameSummaryMission : WndModalTransitionBase<WndGameSummaryMission.BTN> {
	public enum BTN {
		NONE = -1,
		RETURN,
		RETURN2,
		TRY_AGAIN
	}

	public enum MODE {
		SUCCESS,
		FAIL
	}

	public enum LBL {
		TITLE,
		MSG_FAIL,
		MSG_SUCCESS,
		REWARD_VP,
	}

	public event Action<BTN> mOnBtnClicked;

	[SerializeField][EnumArrayMapAttribute(typeof(BTN))] private tk2dUIItem[] mBtns;
	[SerializeField][EnumArrayMapAttribute(typeof(LBL))] private tk2dTextMesh[] mLbls;
	[SerializeField][EnumArrayMapAttribute(typeof(MODE))] private GameObject[] mModes;

	[SerializeField] private GameObject mBtnTryAndReturn;
	[SerializeField] private GameObject mBtnReturn;

	protected override void OnAwake() {
		ForceBuild();
	}

	public void ModeSuccessInit(string msg, int vpReward, string heading = "MISSION SUCCESS!") {
		ModeSet(MODE.SUCCESS);

		LblSet(LBL.TITLE, heading);
		LblSet(LBL.REWARD_VP, vpReward);
		LblSet(LBL.MSG_SUCCESS, msg);

		BtnShow(false);
	}

	public void ModeOutOfTimeInit(string msg, int vpReward, string heading = "Out of time") {
		LblSet(LBL.TITLE, heading);

		// A positive VP reward turns the out-of-time result into the success layout and keeps the
		// given heading. Zero or less shows the fail layout with a fixed message, and msg is not
		// used.
		if(vpReward > 0) {
			ModeSet(MODE.SUCCESS);

			LblSet(LBL.REWARD_VP, vpReward);
			LblSet(LBL.MSG_SUCCESS, msg);			
		}
		else {
			ModeSet(MODE.FAIL);

			LblSet(LBL.MSG_FAIL, "You ran out of time");
		}

		BtnShow(true);
	}

	public void ModeFailInit(string msg) {
		ModeSet(MODE.FAIL);

		LblSet(LBL.TITLE, "Mission Failed");
		LblSet(LBL.MSG_FAIL, msg);

		BtnShow(true);
	}

	private void ModeSet(MODE mode) {
		// Both mode objects are deactivated first, so only the requested one ends up visible.
		mModes[(int)MODE.SUCCESS].SetActive(false);
		mModes[(int)MODE.FAIL].SetActive(false);
		mModes[(int)mode].SetActive(true);
	}

	private void BtnShow(bool showTryAndReturn) {
		// True shows the try-again-and-return group and false shows the lone return button;
		// exactly one of them is active.
		mBtnTryAndReturn.SetActive(showTryAndReturn);
		mBtnReturn.SetActive(!showTryAndReturn);
	}


	public void LblSet(LBL id, int val) {
		// Integers are formatted with Util.StrNumberFormat before going through the string
		// overload.
		LblSet(id, Util.StrNumberFormat(val));
	}

	public void LblSet(LBL id, string txt) {
		mLbls[(int)id].text = txt;
		LblUpdate(mLbls[(int)id]);
	}

	protected override tk2dUIItem[] BtnsGet() {
		return mBtns;
	}

	protected override void OnBtnClicked(BTN btnId) {
		if(mOnBtnClicked != null) {
			mOnBtnClicked(btnId);
		}
	}
}
