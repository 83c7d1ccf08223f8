/*
 * A message box with a title, content text, and CANCEL, TRY_AGAIN and OK buttons that are shown or
 * hidden together. Clicks are routed by the base class.
 */
using UnityEngine;

public class WndMsgBox : WndModalTransitionBase<WndMsgBox.BTN> {
	public enum BTN {
		CANCEL,
		TRY_AGAIN,
		OK
	}

	[SerializeField]
	[EnumArrayMap(typeof(BTN))]
	private tk2dUIItem[] mBtns;

	[SerializeField]
	private tk2dTextMesh mLblTitle;

	[SerializeField]
	private tk2dTextMesh mLblContent;
	
	//=======================
	public bool showBtn {set{
		for(int i=0; i<mBtns.Length; i++) {
			// Unassigned button slots are skipped.
			if(mBtns[i]==null) continue;
			mBtns[i].gameObject.SetActive(value);
		}
	}}

	protected override void OnAwake() {
		
	}

	protected override tk2dUIItem[] BtnsGet() {
		return mBtns;
	}

	public void ContentSet(string title, string content, bool showBtn) {
		mLblTitle.text = title;
		mLblContent.text = content;
		this.showBtn = showBtn;
	}
}
