/*
 * Binds a BtnSlotEquip to a structure type. Setting type loads the structure's config and writes
 * its name, unit cost and model into the slot. The slot's click events are raised again with this
 * wrapper as the sender.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(BtnSlotEquip))]
public class BtnSlotEquipGBAD : MonoBehaviour 
{

public event Action<BtnSlotEquipGBAD> mOnEquipClick = null;
public event Action<BtnSlotEquipGBAD> mOnRefundClick = null;
public event Action<BtnSlotEquipGBAD> mOnInfoClick = null;

private BtnSlotEquip 			mBtn;
private STRUCTURES 				mType = STRUCTURES.NONE;

public BtnSlotEquip btn { get { return mBtn; } }

public STRUCTURES type 
{
	get { return mType; }
	set 
	{
		mType = value;
		CfgUnitInfo data = CfgMgrFacade.Instance.StructureInfoGet(value);        	
		mBtn.NameSet(data.name);
		mBtn.CostSet(data.attribute.mUnitCost);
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

/// <summary>
/// Runs on BtnSlotEquip.Init and reapplies the model for the current type.
/// </summary>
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
