using UnityEngine;

/// <summary>
/// Placed base building. Armed types (the GBADs) carry a Shooter aimed by a TargetRangeChk; when
/// its hit points run out the structure stops shooting and is destroyed at the end of that frame.
/// </summary>
public class UnitStructure : AbstractRTSObject {

	[SerializeField] private STRUCTURES         mType = STRUCTURES.NONE;
	[SerializeField] private GameObject         mSelector;

	[SerializeField] private Renderer[]         mRenderers;
	[SerializeField] private Material           mMat;

	protected Shooter           mShooter;
	protected TargetRangeChk    mRangeChk;
	private bool                mDestroyPending;

	public Renderer[] renderers{
		get{return mRenderers;}
	}

	public STRUCTURES type{
		get{return mType;}
	}

	override protected void Awake(){
		base.Awake();
		// Both are missing on unarmed structures (command center, hangars).
		mShooter    = GetComponentInChildren<Shooter>();
		mRangeChk   = GetComponentInChildren<TargetRangeChk>();
	}

	protected virtual void Start(){
		if(mShooter != null && mRangeChk != null){
			mShooter.layerTarget = mRangeChk.layerTarget;
		}
	}

	protected virtual void Update(){
		if(mShooter != null && mRangeChk != null){
			mShooter.target = mRangeChk.targetCurInRange;
		}
	}

	protected virtual void LateUpdate(){
		// Deferred so the hit that depleted the points finishes with the object still there.
		if(mDestroyPending){
			RTSObjDestroy();
		}
	}

	/// <summary>
	/// Config attributes: hit points (also the new maximum) and, when armed, damage, rate of fire
	/// and range.
	/// </summary>
	public void AttrInit(CfgUnitInfo.Attr attr){
		mHitPts     = attr.mHP;
		mHitPtsMax  = attr.mHP;

		if(mShooter != null){
			mShooter.damage     = attr.mDmgPerShot;
			mShooter.shootRate  = attr.mRateOfFire;
		}
		if(mRangeChk != null){
			mRangeChk.range     = attr.mRange;
		}
	}

	override public void BehaviourEnabled(bool enabled){
		if(mShooter != null){
			mShooter.enabled = enabled;
		}
		if(mRangeChk != null){
			mRangeChk.enabled = enabled;
		}
	}

	override public void OnFactionPlayerSet(FACTION playerFaction){

	}

	override protected void OnHitPtsDepleted(){
		if(mDestroyPending){return;}
		BehaviourEnabled(false);
		mDestroyPending = true;
	}

	override public void OnSelectedIndividual(){
		OnSelected();
	}

	override public void OnSelected(){
		mSelector.SetActive(true);
	}

	override public void OnDeSelected(){
		mSelector.SetActive(false);
	}

	/// <summary>
	/// UNIT_UP_PROG_STRUCTURE_SPAWN and STRUCTURE_SPAWN_UNIT_COUNT_SET go to every structure of a
	/// layout; only the spawning kind (UnitStructureSpawn) uses them.
	/// </summary>
	override public object ProcessMsg(RTS_ENTITY_MSG msg, params object[] param){
		object retObj      = base.ProcessMsg(msg, param);
		switch (msg){
		case RTS_ENTITY_MSG.MAT_SET:
			MaterialSet(param[0] as Material);
			break;
		case RTS_ENTITY_MSG.MAT_REVERT:
			MaterialRevert();
			break;
		case RTS_ENTITY_MSG.SHOOTER_INIT_PRI:
			if(mShooter != null){
				mShooter.poolProjectile = (PoolProjectileBase)param[0];
			}
			break;
		case RTS_ENTITY_MSG.SHOOTER_ENABLE:
			if(mShooter != null){
				mShooter.enabled = (bool)param[0];
			}
			break;
		}
		return retObj;
	}

	/// <summary>
	/// Restores the material set in the inspector.
	/// </summary>
	public virtual void MaterialRevert(){
		MaterialSet(mMat);
	}

	public virtual void MaterialSet(Material mat){
		for(int i=0; i < mRenderers.Length; ++i){
			mRenderers[i].sharedMaterial = mat;
		}
	}

	override public void RotationUpdate(float rotUpd){
		// About world up, like decorations.
		mTransform.Rotate(Vector3.up, rotUpd, Space.World);
	}
}
