/*
 * Binds a BtnSlotEquip to a unit type. Setting type loads the unit's config and writes its name
 * and model into the slot, but no cost. The slot's click events are raised again with this wrapper
 * as the sender.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(BtnSlotEquip))]
public class BtnSlotEquipUnit : MonoBehaviour 
{

public event Action<BtnSlotEquipUnit> mOnEquipClick = null;
public event Action<BtnSlotEquipUnit> mOnRefundClick = null;
public event Action<BtnSlotEquipUnit> mOnInfoClick = null;

private BtnSlotEquip 			mBtn;
private UNITS 					mType = UNITS.NONE;

public BtnSlotEquip btn { get { return mBtn; } }

public UNITS type 
{
	get { return mType; }
	set 
	{
		mType = value;
		CfgUnitInfo data = CfgMgrFacade.Instance.UnitInfoGet(value);        	
		mBtn.NameSet(data.name);
		mBtn.UnitModelSetup(mType);
	}
}

void Awake ()
{    
    mBtn = GetComponent<BtnSlotEquip>();
    mBtn.mOnInit += Init;
    // Subscribes to the child buttons directly, so BtnSlotEquip's own events fire as well as
    // these.
    mBtn.btnEquip.OnClick += OnEquip;
    mBtn.btnRefund.OnClick += OnRefund;
    mBtn.btnInfo.OnClick += OnInfo;
}

void Init()
{
    mBtn.UnitModelSetup(mType);
}


void OnEquip()
{	
	if (mOnEquipClick != null)
	{
		mOnEquipClick(this);
	}	    
}

void OnRefund()
{
	if (mOnRefundClick != null)
	{
		mOnRefundClick(this);
	}
}

void OnInfo()
{	
	if (mOnInfoClick != null)
	{
		mOnInfoClick(this);
	}
}


}
