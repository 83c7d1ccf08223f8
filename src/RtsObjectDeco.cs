/*
 * Decoration object whose selection toggles a selector GameObject, and whose material can be
 * swapped on all its renderers through ProcessMsg and restored to the stored mMat.
 */
using UnityEngine;

public class RtsObjectDeco : AbstractRTSObject {

	[SerializeField] private DECORATIONS        mType;
	[SerializeField] private GameObject         mSelector;

	[SerializeField] private Renderer[]         mRenderers;
	[SerializeField] private Material           mMat;

	public Renderer[] renderers{
		get{return mRenderers;}
	}

	public DECORATIONS type{
		get{return mType;}
	}

	/// <summary>
	/// The length of the bounds' diagonal, clamped to 75–100: 40 becomes 75, 120 becomes 100, and
	/// 90 stays 90.
	/// </summary>
	public float size{
		get{
			var bounds = Util.BoundsGet(mRenderers);
			var size   = bounds.size.magnitude;
			size       = Mathf.Clamp(size, 75, 100);
			return size;
		}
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

	override public object ProcessMsg(RTS_ENTITY_MSG msg, params object[] param){
		// The base handler runs first and its result is returned for every message; MAT_SET passes
		// a null material when param[0] is not a Material.
		object retObj      = base.ProcessMsg(msg, param);
		switch (msg){
		case RTS_ENTITY_MSG.MAT_SET:
			var mat = param[0] as Material;
			MaterialSet(mat);
			break;
		case RTS_ENTITY_MSG.MAT_REVERT:
			MaterialRevert();
			break;
	}		return retObj;
	}

	public virtual void MaterialRevert(){
		MaterialSet(mMat);
	}

	public virtual void MaterialSet(Material mat){
		for(int i=0; i < mRenderers.Length; ++i){
			mRenderers[i].sharedMaterial = mat;
		}
	}

	override public void RotationUpdate(float rotUpd){

		mTransform.Rotate(Vector3.up, rotUpd, Space.World);


	}
}
