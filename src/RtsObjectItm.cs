/*
 * Item object that shows its selector GameObject while selected and turns about the world up axis;
 * ItmMgrCollection gives it the shared list of all items.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(Rigidbody))]
public class RtsObjectItm : AbstractRTSObject{

	[SerializeField] private GameObject      mSelector;

	private  ICollection<RtsObjectItm>    mItmsAll;
	public   ICollection<RtsObjectItm> itmsAll{
		get{return mItmsAll;}
		set{mItmsAll = value;}
	}

	override public void BehaviourEnabled(bool enabled){}

	override public void OnFactionPlayerSet(FACTION playerFaction){

	}

	override protected void OnHitPtsDepleted(){}

	override public void OnSelectedIndividual(){
		OnSelected();
	}


	override public void OnSelected(){
		mSelector.SetActive(true);
	}

	override public void OnDeSelected(){
		mSelector.SetActive(false);
	}

	override public void RotationUpdate(float rotUpd){

		// Rotates by rotUpd degrees about world up, whatever the object's own tilt.
		mTransform.Rotate(Vector3.up, rotUpd, Space.World);


	}
}
