/*
 * Drives a selectable slot button through four visual states and announces every label or sprite
 * change to subscribers. The text setters write the label and then raise OnLblUpdate with it. The
 * sprite setters never touch the sprite: they only pass it, with the requested sprite name,
 * through OnSpriteUpdate, so a sprite changes only if a subscriber applies it. StateSet switches
 * the state objects, the collider, the deployed label and the panels. The btn getter fetches the
 * UI item itself when it is read before Awake has run.
 */
using UnityEngine;
using System;


public class BtnSlotSelect : MonoBehaviour, IUIItmUpdateNotifier
{

	//-- Delegates
	private Action<tk2dTextMesh> mOnLblUpdate;
	/// <summary>
	/// Custom accessors wrap the private delegate, so only this class can raise the event, through
	/// NotifyUpdate.
	/// </summary>
	public event Action<tk2dTextMesh> OnLblUpdate
	{
		add { mOnLblUpdate += value; }
		remove { mOnLblUpdate -= value; }
	}
	private Action<tk2dSprite, string> mOnSpriteUpdate;
	public event Action<tk2dSprite, string> OnSpriteUpdate
	{
		add { mOnSpriteUpdate += value; }
		remove { mOnSpriteUpdate -= value; }
	}


	//-- Fields ---------------------------------------------------
	//[ Inspector ] --------------------------------

	//[ Properties ] -------------------------------
	//- Labels ------------
	[SerializeField] private tk2dTextMesh mLblName;
	[SerializeField] private tk2dTextMesh mLblDeployed;
	[SerializeField] private tk2dTextMesh mLblAvailable;
	[SerializeField] private tk2dTextMesh mLblLocked;
	
	//- STATE ------------
	[SerializeField] private tk2dSprite mUnitImg;	// Used by [ STATE.EQUIPPED ]
	[SerializeField] private tk2dSprite mIconAvailable;

	[SerializeField] private GameObject mStateEquipped;
	[SerializeField] private GameObject mStateAvailable;
	[SerializeField] private GameObject mStateLocked;

	//- Utilities ------------
	[SerializeField] private GameObject mPanelEquipped;
	[SerializeField] private GameObject mPanelDeployed;

	//[ Private properties ] -------------------------------
	private tk2dUIItem mBtn;
	private Collider mColl;

	//[ Properties ] -------------------------------
	private STATE mCurState = STATE.AVAILABLE;


	//-- Properties ------------------------------------------------------------
	public tk2dUIItem btn { get {
		// Read lazily so that callers get the item even before Awake has cached it.
		if (mBtn == null)
		{
			mBtn = GetComponent<tk2dUIItem>();
		}
		return mBtn;
	}}
	public STATE curState { get { return mCurState;}}
	/// <summary>
	/// Taken from the available-state object in every state.
	/// </summary>
	public Vector3 posCenter { get { return mStateAvailable.transform.position; }}













	//-- Unity Methods ----------------------------------------------------------
	void Awake()
	{
		mBtn = GetComponent<tk2dUIItem>();
		mColl = GetComponent<Collider>();
	}




	//-- Methods ------------------------------------
	public void NameSet(string name)
	{
		mLblName.text = name;
		NotifyUpdate(mLblName);
	}
	public void UnitImgSet(string spriteName)
	{
		// mUnitImg is not changed here. Only subscribers receive the sprite and its name.
		NotifyUpdate(mUnitImg, spriteName);
	}
	public void LockedLblSet(string lbl)
	{
		mLblLocked.text = lbl;
		NotifyUpdate(mLblLocked);
	}
	public void AvailableSlotSet(string lbl, string spriteNameIcon)
	{
		mLblAvailable.text = lbl;
		// Subscribers receive the icon notification before the label notification.
		NotifyUpdate(mIconAvailable, spriteNameIcon);
		NotifyUpdate(mLblAvailable);
	}

	/// <summary>
	/// Every case sets all three state objects. EQUIPPED and DEPLOYED share mStateEquipped and
	/// differ only in the panels and the deployed label. AVAILABLE and LOCKED leave both panels as
	/// they were. DEPLOYED leaves the collider as it was.
	/// </summary>
	public void StateSet(STATE state)
	{
		switch (state)
		{
		case STATE.AVAILABLE:
			mStateEquipped.SetActive(false);
			mStateAvailable.SetActive(true);
			mStateLocked.SetActive(false);
			mColl.enabled = true;
			mLblDeployed.gameObject.SetActive(false);
			break;
		case STATE.EQUIPPED:
			mStateEquipped.SetActive(true);
			mStateAvailable.SetActive(false);
			mStateLocked.SetActive(false);
			mColl.enabled = true;
			mLblDeployed.gameObject.SetActive(false);
			mPanelEquipped.SetActive(true);
			mPanelDeployed.SetActive(false);
			break;
		case STATE.LOCKED:
			mStateEquipped.SetActive(false);
			mStateAvailable.SetActive(false);
			mStateLocked.SetActive(true);
			// With the collider off, the locked slot cannot be clicked.
			mColl.enabled = false;
			mLblDeployed.gameObject.SetActive(false);
			break;
		case STATE.DEPLOYED:
			mStateEquipped.SetActive(true);
			mStateAvailable.SetActive(false);
			mStateLocked.SetActive(false);
			mLblDeployed.gameObject.SetActive(true);
			mPanelEquipped.SetActive(false);
			mPanelDeployed.SetActive(true);
			break;
		}
		mCurState = state;
	}














	//-- Private Methods ------------------------------
	private void NotifyUpdate(tk2dTextMesh lbl)
	{
		// With no subscribers, the notification is a no-op.
		if (mOnLblUpdate != null)
		{
			mOnLblUpdate(lbl);
		}
	}
	private void NotifyUpdate(tk2dSprite sprite, string spriteName)
	{
		if (mOnSpriteUpdate != null)
		{
			mOnSpriteUpdate(sprite, spriteName);
		}
	}




	//-- Enum -------------------------------------------------------------------
	public enum STATE
	{
		/// <summary>
		/// The numbers beside each member are their declaration-order values, so reordering the
		/// members changes them.
		/// </summary>
		EQUIPPED,	// 0
		AVAILABLE,	// 1
		LOCKED,		// 2
		DEPLOYED,	// 3
	}
}
