/*
 * Shared slot button for equipping units or structures. It forwards clicks on its equip, refund
 * and info buttons as events that carry itself. It writes names and costs into both the available
 * and the locked panels and switches among three state panels. Each text change is reported
 * through OnLblUpdate so listeners can react, and Init only raises mOnInit, which wrapper
 * components use to reapply their model.
 */
using System;
using UnityEngine;

public class BtnSlotEquip : MonoBehaviour, IUIItmUpdateNotifier 
{

public event Action<BtnSlotEquip> mOnEquipClick = null;
public event Action<BtnSlotEquip> mOnRefundClick = null;
public event Action<BtnSlotEquip> mOnInfoClick = null;
public event Action mOnInit;
public enum STATE {	EQUIPPED=0, AVAILABLE, LOCKED }


[SerializeField]    private tk2dUIItem         	mBtnEquip;
[SerializeField]    private tk2dUIItem       	mBtnRefund;
[SerializeField]    private tk2dUIItem       	mBtnInfo;
[SerializeField]	private GameObject			mEquipped;
[SerializeField]	private GameObject			mAvailable;
[SerializeField]	private GameObject			mLocked;
[SerializeField]	private tk2dTextMesh        mLblLocked;

[SerializeField]	private AvatarUnitInfoSetup	mAvatarSetup;	
[SerializeField]	private tk2dTextMesh[]		mLblName = new tk2dTextMesh[2]; //available, locked
[SerializeField]	private tk2dTextMesh[]		mLblCost = new tk2dTextMesh[2]; //available, locked

private Action<tk2dTextMesh>			mOnLblUpdate;
private Action<tk2dSprite, string>	mOnSpriteUpdate;

private STATE 						mCurState = STATE.AVAILABLE;

public event Action<tk2dTextMesh> OnLblUpdate
{
	add{ mOnLblUpdate += value; }
	remove{ mOnLblUpdate -= value; }
}

public event Action<tk2dSprite, string> OnSpriteUpdate
{
	add{ mOnSpriteUpdate += value; }
	remove{ mOnSpriteUpdate -= value; }
}


public tk2dUIItem btnEquip{ get { return mBtnEquip; } }
public tk2dUIItem btnRefund{ get { return mBtnRefund; } }
public tk2dUIItem btnInfo{ get { return mBtnInfo; } }
public AvatarUnitInfoSetup avatarSetup{ get { return mAvatarSetup; } }
public STATE curState { get { return mCurState; } }
		
void Awake ()
{    
    mBtnEquip.OnClick += OnEquip;
    mBtnRefund.OnClick += OnRefund;
    mBtnInfo.OnClick += OnInfo;
}

/// <summary>
/// The avatar object is shown and hidden together with this slot.
/// </summary>
void OnEnable ()
{
	mAvatarSetup.gameObject.SetActive(true);
}

void OnDisable ()
{
	mAvatarSetup.gameObject.SetActive(false);
}
		
void OnRefund ()
{
	if (mOnRefundClick != null)
	{
		mOnRefundClick(this);
	}
}

void OnEquip ()
{	
	if (mOnEquipClick != null)
	{
		mOnEquipClick(this);
	}	    
}

void OnInfo ()
{	
	if (mOnInfoClick != null)
	{
		mOnInfoClick(this);
	}
}

public void Init()
{
	if (mOnInit !=null)
	{
		mOnInit();
	}
}

public void UnitModelSetup (UNITS unit)
{
	mAvatarSetup.UnitModelSetup( unit );
}


public void UnitModelSetup (STRUCTURES structure)
{
	mAvatarSetup.UnitModelSetup( structure );
}

public void NameSet(string unitName)
{
	// Both panels get the text, so whichever one StateSet activates shows it.
	mLblName[0].text = unitName;
	mLblName[1].text = unitName;
	NotifyUpdate(mLblName[0]);
	NotifyUpdate(mLblName[1]);
}

public void CostSet(int val)
{
	// Formatted once and shared by both panels.
	string valStr = Util.StrNumberFormat(val);
	mLblCost[0].text = valStr;
	mLblCost[1].text = valStr;	
	NotifyUpdate(mLblCost[0]);
	NotifyUpdate(mLblCost[1]);	
}

public void LblLockedSet(string txt)
{
	mLblLocked.text = txt;	
	NotifyUpdate(mLblLocked);	
}

/// <summary>
/// For each of the three states exactly one panel is left active; LOCKED also draws the avatar as a
/// silhouette.
/// </summary>
public void StateSet(STATE state)
{
	Debug.Log("STATE:"+state);
	switch (state)
	{
		case STATE.AVAILABLE:
			mEquipped.SetActive(false);
			mAvailable.SetActive(true);
			mLocked.SetActive(false);
			mAvatarSetup.isSilhouette = false;			
			break;
		case STATE.EQUIPPED:
			mEquipped.SetActive(true);
			mAvailable.SetActive(false);
			mLocked.SetActive(false);
			mAvatarSetup.isSilhouette = false;			
			break;
		case STATE.LOCKED:
			mEquipped.SetActive(false);			
			mAvailable.SetActive(false);
			mLocked.SetActive(true);
			mAvatarSetup.isSilhouette = true;
			break;	
	}
	
	// The info button is hidden only for LOCKED.
	mBtnInfo.gameObject.SetActive( state!= STATE.LOCKED );

	// Set after the switch, so it holds the last state applied; before any StateSet it reads
	// AVAILABLE, whatever the panels currently show.
	mCurState = state;
}

/// <summary>
/// Raises OnLblUpdate for a label whose text just changed; with no subscribers it does nothing.
/// </summary>
void NotifyUpdate(tk2dTextMesh lbl)
{
	if(mOnLblUpdate != null)
	{
		mOnLblUpdate(lbl);
	}
}

void NotifyUpdate(tk2dSprite sprite, string spriteName)
{
	if(mOnSpriteUpdate != null)
	{
		mOnSpriteUpdate(sprite, spriteName);
	}
}


}
