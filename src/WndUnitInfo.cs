/*
 * A modal window that shows a unit's or structure's details in a panel and opens itself. It keeps
 * the panel's activatePanelVoc off during transitions.
 */
using UnityEngine;

public class WndUnitInfo : WndModalTransitionBase<WndUnitInfo.BTN> {
	public enum BTN {
		CLOSE
	}

	[SerializeField]
	[EnumArrayMap(typeof(BTN))]
	private tk2dUIItem[] mBtns;

	[SerializeField]
	private PanelUnitInfo mPanelInfo;

	//=============================
	protected override void OnAwake() {
		mPanelInfo.mOnLblUpdate += LblUpdate;
		mPanelInfo.mOnSpriteUpdate += SpriteUpdate;
	}

	public void ShowInfo(UNITS unit) {
		mPanelInfo.ShowInfo(unit);
		WndOpen();
	}

	public void ShowInfo(STRUCTURES structure) {
		mPanelInfo.ShowInfo(structure);
		WndOpen();
	}

	//==============================
	protected override void OnTransitionBegin(bool transIn) {
		base.OnTransitionBegin(transIn);
		if(transIn) {
			// Off while opening, and on only once the window is fully open.
			mPanelInfo.activatePanelVoc = false;
		}
	}

	protected override void OnTransitionDone(bool transIn) {
		base.OnTransitionDone(transIn);
		// After closing, transIn is false, so the flag is turned off again.
		mPanelInfo.activatePanelVoc = transIn;
	}

	//============================
	protected override tk2dUIItem[] BtnsGet() {
		return mBtns;
	}
}
