/*
 * Base for modal windows that use the WndModal and WndTransition components on the same object.
 * Awake subscribes to each button's click and turns the clicked item's array index into the enum
 * value T. It also hooks the transition events to show the modal, tint it, and at close hide and
 * deactivate it. WndOpen activates the object and starts the in-transition. WndClose only starts
 * the out-transition; deactivation and mOnWndClosed happen when it ends.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(WndModal))]
[RequireComponent(typeof(WndTransition))]
public abstract class WndModalTransitionBase<T> : MonoBehaviour {
	public event Action mOnWndOpen;
	public event Action mOnWndClosed;

	/// <summary>
	/// Removing before adding keeps the same handler from being subscribed twice.
	/// </summary>
	public event Action<bool> OnTransitionEnd {
		add {
			transition.mOnTransitionEnd -= value;
			transition.mOnTransitionEnd += value;
		}

		remove { transition.mOnTransitionEnd -= value; }
	}

	public event Action<bool,float> OnTransitionUpdate {
		add {
			transition.mOnTransitionUpdate -= value;
			transition.mOnTransitionUpdate += value;
		}

		remove { transition.mOnTransitionUpdate -= value; }
	}

	[SerializeField]
	private T mCloseId;

	//--------------
	private WndTransition mTransition;
	/// <summary>
	/// Looked up lazily so the event accessors work even before Awake.
	/// </summary>
	private WndTransition transition {
		get {
			if(mTransition==null) {
				mTransition = GetComponent<WndTransition>();
			}
			return mTransition;
		}
	}

	private WndModal mModal;

	public float transitionDur {
		set {
			// Writes mTransition directly, so it must be set after the transition getter has run,
			// for example through Init.
			mTransition.duration = value;
		}
	}

	//==============================
	void Awake() {
		Init();
		OnAwake();
	}

	private void Init() {
		// mModal is set inside Init, so later calls from ForceBuild or Awake return at once and
		// handlers are not added twice.
		if(mModal!=null) return;

		OnAwakePre();

		tk2dUIItem[] btns = BtnsGet();
		for(int i=0; i<btns.Length; i++) {
			if(btns[i]!=null) {
				btns[i].OnClickUIItem += OnBtnClicked;
			}
		}

		mModal = GetComponent<WndModal>();
		transition.mOnTransitionBegin += OnTransitionBegin;
		transition.mOnTransitionUpdate += OverlayUpdate;
		transition.mOnTransitionEnd += OnTransitionDone;

		// The true argument includes inactive children.
		IUIItmUpdateNotifier[] updators = GetComponentsInChildren<IUIItmUpdateNotifier>(true);
		for(int i=0; i<updators.Length; i++) {
			updators[i].OnLblUpdate += LblUpdate;
			updators[i].OnSpriteUpdate += SpriteUpdate;
		}
	}

	//================================
	public void UiItmAdd(GameObject itm) {
		bool isActive = itm.activeSelf;
		itm.SetActive(true);
		Renderer[] rends = itm.GetComponentsInChildren<Renderer>(true);
		mModal.MaterialCloneAssign(rends);
		// The item's previous active state is restored after the renderers are collected.
		itm.SetActive(isActive);
	}

	public void LblUpdate(tk2dTextMesh lblUpdate) {
		Renderer rend = lblUpdate.GetComponent<Renderer>();
		// The shared material is saved before the rebuild and put back afterwards, so the label
		// keeps the material it had.
		Material mat = rend.sharedMaterial;
		lblUpdate.ForceBuild();
		rend.sharedMaterial = mat;

		mTransition.OnItmUpdate(lblUpdate);
	}

	public void SpriteUpdate(tk2dBaseSprite sprite, string spriteName) {
		Renderer rend = sprite.GetComponent<Renderer>();
		Material mat = rend.sharedMaterial;

		int spriteIdx = sprite.GetSpriteIdByName(spriteName);
		sprite.SetSprite(spriteIdx);

		rend.sharedMaterial = mat;

		mTransition.OnItmUpdate(sprite);
	}

	public void ForceBuild() {
		Init();
		mModal.ForceBuild();
	}

	//=========================
	private void OverlayUpdate(bool transIn, float alpha) {
		// Opening reverses the alpha, so shade runs from 0.5 to 1. For example, an opening alpha
		// of 0.2 becomes 0.8, which gives a shade of 0.9.
		if(transIn) alpha = 1-alpha;

		float shadeI = 0.5f + (alpha*0.5f);//0.5-1
		mModal.TintSet(shadeI);
	} 

	protected virtual void OnTransitionBegin(bool transIn) {
		if(transIn) {
			mModal.Show();
		}
	}

	protected virtual void OnTransitionDone(bool transIn) {
		if(!transIn) {
			mModal.Hide();
			gameObject.SetActive(false);
			if(mOnWndClosed!=null) mOnWndClosed();
		}
	}

	//=================================
	public void WndOpen() {
		gameObject.SetActive(true);
		transition.StartTransition(true);

		if(mOnWndOpen!=null) mOnWndOpen();
		OnWndOpen();
	}

	public void WndClose() {
		transition.StartTransition(false);
	}

	private void OnBtnClicked(tk2dUIItem curItm) {
		tk2dUIItem[] btns = BtnsGet();
		if(btns==null) return;

		for(int i=0; i<btns.Length; i++) {
			if(btns[i]==curItm) {
				// The unboxing cast assumes T is an int-backed enum whose values match array
				// slots. For example, in WndMsgBox, slot 2 is OK.
				T id = (T)((object)i);
				OnBtnClicked(id);

				// The close button still gets its own OnBtnClicked call first.
				if(mCloseId.Equals(id)) {
					WndClose();
				}
				break;
			}
		}
	}

	public virtual tk2dUIItem BtnGet(T id) {
		int idx = (int)((object)id);
		tk2dUIItem[] btns = BtnsGet();
		return btns[idx];
	}	

	//=================================
	protected virtual void OnAwakePre() {}
	protected abstract void OnAwake();
	protected virtual void OnBtnClicked(T btnId) {}
	protected virtual void OnWndOpen() {}
	protected abstract tk2dUIItem[] BtnsGet();
}
