/*
 * Base component for faction-owned objects with hit points. Damage is clamped at zero and reported
 * to the callbacks before the subclass hooks. Awake caches the transform and collider and takes
 * the starting points as the maximum, so a subclass overriding Awake must call the base first.
 * RTSObjDestroy runs the destroy callbacks before and after immediate destruction.
 */
using UnityEngine;
using System;

public abstract class AbstractRTSObject : MonoBehaviour, IDamageable, ISelectable, IEntity<RTS_ENTITY_MSG> 
{
	public Action<AbstractRTSObject> mOnDestroyPre;
	public Action mOnDestroyPost;
	public Action<float, int> mOnHitPtsUpdate;
	public Action<AbstractRTSObject> mOnHiPtsDepleted;
	public Action<Vector3> mOnPosSet;

	[SerializeField]
	protected FACTION mFaction;
	[SerializeField]
	protected float mHitPts = 100;

	protected Transform mTransform;
	protected int mHitPtsMax;
	private Collider mColl;


	public FACTION faction
	{
		get{ return mFaction;}
		set{ mFaction = value;}
	}

	/// <summary>
	/// Hides the inherited Component.transform with the reference cached in Awake, so it reads null
	/// until Awake has run.
	/// </summary>
	public Transform transform
	{
		get{ return mTransform;}
	}

	public Collider collider{get{return mColl;}}

	public bool isHpDepleted{ get{ return mHitPts <= 0; } }

	protected virtual void Awake()
	{
		mTransform = GetComponent<Transform> ();
		mColl = GetComponent<Collider> ();
		// Truncates the serialized value, so 100.5 gives a maximum of 100.
		mHitPtsMax = (int)mHitPts;
	}

	public void RTSObjDestroy()
	{
		if (mOnDestroyPre != null) {
			mOnDestroyPre (this);
		}

		DestroyImmediate (gameObject);

		if (mOnDestroyPost != null) {
			mOnDestroyPost ();
		}
	}

	public abstract void OnSelectedIndividual ();
	public abstract void OnSelected ();
	public abstract void OnDeSelected ();

	public virtual void ApplyDamage(float dmg)
	{
		// Clamps so the result is exactly zero when damage meets or exceeds the points: 100 minus
		// 30 gives 70, while 150 gives 0. The depletion callbacks then fire on this hit and on any
		// later hit while still at zero.
		mHitPts = dmg > mHitPts ? 0 : mHitPts - dmg;
		if (mOnHitPtsUpdate != null) {
			mOnHitPtsUpdate (mHitPts, mHitPtsMax);
		}

		OnHitPtsUpdate ();

		if (mHitPts == 0) {
			if (mOnHiPtsDepleted != null) {
				mOnHiPtsDepleted (this);
			}
			OnHitPtsDepleted ();
		}		
	}

	public int hitPoints{ get {return (int)mHitPts;} }

	public virtual Vector3 position
	{
		get { return mTransform.position; }
		set
		{
			// Uses Unity's approximate Vector3 equality, so a move within that tolerance neither
			// assigns nor fires mOnPosSet.
			if (mTransform.position != value) {
				mTransform.position = (value);
				if (mOnPosSet != null) {
					mOnPosSet (value);
				}
			}
		}
	}

	protected virtual void OnHitPtsUpdate(){}
	protected abstract void OnHitPtsDepleted();

	public abstract void OnFactionPlayerSet (FACTION playerFaction);
	public abstract void BehaviourEnabled (bool enabled);

	public virtual void RotationSet(Quaternion rot)
	{
		mTransform.rotation = rot;
	}

	public abstract void RotationUpdate (float rotUpd);

	public virtual object ProcessMsg (RTS_ENTITY_MSG msg, params object[] param) {
		return null;
	}
}
