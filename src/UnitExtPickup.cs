/*
 * Lets an air unit pick up an item and drop it by flying down to it and back up, run by a
 * three-state machine (idle, picking, dropping). Unit callbacks choose the next state: a seek on
 * an item stores it, holding on that target starts picking, and any single-point move resets to
 * idle. Picking and dropping share OnPickingAnimate. It lowers the unit, runs a state-specific
 * callback near the ground to reparent or release the item, then climbs back to the height
 * recorded in Start. mOnPicked and mOnDropped report each transfer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnitExtPickup : UnitBaseExt
{
	#region Delegates
	public enum PICKUP_STATE
	{
		StatePickIdle,
		StatePicking,
		StateDropping,
	}
	#endregion

	#region Event/Delegates
	public event System.Action<UnitExtPickup, RtsObjectItm>					mOnPicked;
	public event System.Action<UnitExtPickup, RtsObjectItm>					mOnDropped;
	#endregion

	#region MonoBehaviourFunctions		//	In Order of Execution
	private void Awake()
	{
		// The machine is created in Awake, so it exists before any unit callback can set
		// nextState.
		mStatePickup 								= new StateMachine<PICKUP_STATE>(this, PICKUP_STATE.StatePickIdle);
		mStatePickup.Start(PICKUP_STATE.StatePickIdle);
	}
	private void Start()
	{
		mUnitAir									= mUnit as UnitAir;
		if (mUnitAir == null) {
			Debug.LogError("ONLY EXTEND AIR UNITS");
			Debug.Break();
		}
		// This original height is the climb target after each pickup. It also sets the rate used
		// by YOffsetUpdateTo.
		mOffsetYOri									= mUnitAir.offsetYGround;
	}
	#endregion

	#region Fields
	[SerializeField] private float 					mLerpSpd					= 0.25f;
	private StateMachine<PICKUP_STATE>				mStatePickup;
	private float 									mOffsetYOri;
	private RtsObjectItm							mItmToPick;
	private RtsObjectItm							mItmPicked;
	private UnitAir									mUnitAir;
	#endregion

	#region OverrideFunctions			//	In Order of UnitBaseExt Execution
	public override void OnMoveTo(Vector3[] pathDest)
	{
	}
	public override void OnMoveTo(Vector3 targetDest)
	{
		mItmToPick									= null;
		mStatePickup.nextState						= PICKUP_STATE.StatePickIdle;
	}
	public override void OnStop()
	{
	}
	public override void OnTargetSeek(AbstractRTSObject target)
	{
		// While an item is carried, a seek becomes a move to the target's position instead. When
		// nothing is carried, the `as` cast leaves mItmToPick null for targets that aren't
		// RtsObjectItm.
		if (mItmPicked != null) {
			print("ITM ON BOARD!");
			mUnit.MoveTo(target.position);
			return;
		}

		mItmToPick 									= target as RtsObjectItm;
	}

	public void ItmDrop()
	{
		if (mItmPicked == null) {
			return;
		}

		mStatePickup.nextState						= PICKUP_STATE.StateDropping;
	}

	public override void OnIdleEnter()
	{
	}
	public override void OnIdleUpdate()
	{
	}
	public override void OnIdleExit()
	{
	}

	public override void OnDestMoveEnter()
	{
	}
	public override void OnDestMoveUpdate()
	{
	}
	public override void OnDestMoveExit()
	{
	}

	public override void OnTargetSeekEnter()
	{
	}
	public override void OnTargetSeekUpdate()
	{
	}
	public override void OnTargetSeekExit()
	{
	}

	public override void OnTargetSeekHoldEnter()
	{
		print("HOLD");
		// Picking begins only if the held target was accepted as an item in OnTargetSeek.
		if (mItmToPick != null) {
			mStatePickup.nextState					= PICKUP_STATE.StatePicking;
		}
	}
	public override void OnTargetSeekHoldUpdate()
	{
	}
	public override void OnTargetSeekHoldExit()
	{
		mStatePickup.nextState						= PICKUP_STATE.StatePickIdle;
		print("EXIT HOLD");
	}

	public override void OnDeathEnter()
	{
		ItmPickedDrop();
	}
	public override void OnDeathUpdate()
	{
	}
	public override void OnDeathExit()
	{
	}
	#endregion

	#region States
	private IEnumerator				StatePickIdle()
	{
		while(mStatePickup.isUpdating)
		{
			yield return new WaitForEndOfFrame();
		}
	}
	private IEnumerator				StatePicking()
	{
		// Hides the item and parents it at the unit's origin. The item then moves with the unit
		// until ItmPickedDrop releases it.
		System.Action OnGroundReached 				= delegate()
		{
			mItmPicked 								= mItmToPick;
			mItmToPick								= null;

			mItmPicked.gameObject.SetActive(false);
			mItmPicked.transform.parent				= transform;
			mItmPicked.transform.localPosition		= Vector3.zero;

            if (mOnPicked != null) {
                mOnPicked(this, mItmPicked);            
            }
		};
		yield return StartCoroutine(OnPickingAnimate(OnGroundReached));

		print("BAIL");
		// The original height is restored here even when the animation was cut short by a state
		// change.
		mUnitAir.offsetYGround						= mOffsetYOri;
	}
	private IEnumerator				StateDropping()
	{
		print("DROPPING");
		// The event is raised after the item is placed on the ground and before the reference is
		// cleared, so listeners still receive the item.
		System.Action OnGroundReached 				= delegate()
		{
			ItmPickedDrop();

			if (mOnDropped != null) {
				mOnDropped(this, mItmPicked);
			}
			mItmPicked									= null;
		};
		yield return StartCoroutine(OnPickingAnimate(OnGroundReached));

		print("BAIL");
		mUnitAir.offsetYGround						= mOffsetYOri;
	}

	/// <summary>
	/// Sets the offset to the unit's current y first, so the descent starts from where the unit is,
	/// and raises drag to 15 for the duration. The descent stops once y is within 10 of 30, so
	/// anywhere from 20 to 40. The callback runs only if the state is still active. An interrupted
	/// pick therefore takes no item. The ON_PICKING true/false messages bracket the whole sequence.
	/// </summary>
	private IEnumerator				OnPickingAnimate(System.Action OnGroundReached)
	{
		mUnit.ProcessMsg(RTS_ENTITY_MSG.ON_PICKING, true);

		float groundTarget							= 30F;
		float dragOri								= mUnit.agentSteer.drag;
		mUnitAir.offsetYGround						= mUnit.position.y;
		mUnit.agentSteer.drag						= 15F;

		while (mStatePickup.isUpdating && CurYDelta(groundTarget) > 10F) {
			YOffsetUpdateTo(groundTarget);
			yield return new WaitForEndOfFrame();
		}

		print("PICK UP");
		if (mStatePickup.isUpdating && OnGroundReached != null) {
			OnGroundReached();
		}

		while (mStatePickup.isUpdating && CurYDelta(mOffsetYOri) > 10F) {
			YOffsetUpdateTo(mOffsetYOri);
			yield return new WaitForEndOfFrame();
		}

		if (mStatePickup.isUpdating) {
			print("FLY UP DONE");
			// Idle is chosen only when the climb finished uninterrupted. A state set meanwhile is
			// left alone.
			mStatePickup.nextState					= PICKUP_STATE.StatePickIdle;
		}
		mUnit.agentSteer.drag						= dragOri;

		mUnit.ProcessMsg(RTS_ENTITY_MSG.ON_PICKING, false);
	}
	#endregion

	#region Methods
	/// <summary>
	/// Reactivates the item and unparents it. It is placed at the unit's ground position, keeping
	/// only its yaw.
	/// </summary>
	private void			ItmPickedDrop()
	{
		print("DDD:" + mItmPicked);
		if (mItmPicked == null) {
			return;
		}

		mItmPicked.gameObject.SetActive(true);
		
		Transform itmTrans							= mItmPicked.transform;
		Vector3 rotOri								= itmTrans.rotation.eulerAngles;
		itmTrans.parent								= null;
		itmTrans.position							= mUnitAir.groundPos;
		itmTrans.rotation							= Quaternion.Euler(0, rotOri.y, 0);
	}
	private float 		CurYDelta(float target)
	{
		return Mathf.Abs(target - mUnitAir.position.y);
	}
	private void		YOffsetUpdateTo (float YDest)
	{			
		// Moves the offset at mOffsetYOri units per second. With an original height of 60 at 60
		// frames per second, that is 1 per frame.
		mUnitAir.offsetYGround						= Mathf.MoveTowards(mUnitAir.offsetYGround, YDest, Time.deltaTime * mOffsetYOri);
		mUnitAir.GroundOffsetUpdate(mLerpSpd);
	}
	#endregion
}
