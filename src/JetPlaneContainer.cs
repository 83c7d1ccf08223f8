/*
 * Scrolls its planes sideways and routes slot operations to the plane at the current index. Next
 * starts a coroutine that calls OnAnimate until mScrollDur has passed. OnAnimate moves the current
 * plane left by the offset times the curve value and keeps the other plane one offset to its
 * right. When the scroll ends it swaps the indices and raises OnNextDone. Calls to Next while a
 * scroll runs are ignored.
 */
using UnityEngine;
using System.Collections.Generic;
using Activate.Unity.Util;

public class JetPlaneContainer : MonoBehaviour
{
	private const float UNIT_SIZE_X = 55.0f;
	public event System.Action OnNextDone;

	[SerializeField] private AnimationCurve mAnimCurve;
	[SerializeField] private float mScrollDur = 1.0f;
	[SerializeField] private JetPlane[] mPlanes;

	private int mCurIdx;
	private int mPrevIdx;
	
	private bool mIsDone = true;
	private float mOffsetX = 160.0f;

	#region Interface
	public DropItmArmament[] dropItmsCur {
		get {
			return mPlanes[mCurIdx].dropItms;
		}
	}

	public DropItmArmament[] dropItmsPrev {
		get {
			return mPlanes[mPrevIdx].dropItms;
		}
	}

	public ARMAMENT[] dropItmsCurType {
		get {
			DropItmArmament[] dropItms = mPlanes[mCurIdx].dropItms;
			List<ARMAMENT> types = new List<ARMAMENT>();
			for(int i = 0; i < dropItms.Length; i++) {
				types.Add(dropItms[i].type);
			}
			return types.ToArray();
		}
	}
	#endregion

	#region MonoBehaviour
	void Awake() {
		mPlanes = GetComponentsInChildren<JetPlane>();
	}
	#endregion

	#region Public
	public void Next() {
		if(!mIsDone) {
			return;
		}

		float dist = Vector3.Distance(Camera.main.transform.position, transform.position);
		// The scroll distance is the camera frustum's x extent at the container's distance plus
		// UNIT_SIZE_X.
		mOffsetX = CamFOV.FrustrumExtentsGet(Camera.main, dist).x + UNIT_SIZE_X;

		print("FOV UNIT:" + mOffsetX);

		float spd = 1.0f / mScrollDur;

		mIsDone = false;
		StartCoroutine(
			UtilCoroutine.ExecuteWithDuration(mScrollDur, OnAnimate, spd)
			);
	}

	public void SlotMaskSet(int[] masks) {
		for(int i = 0; i < mPlanes.Length; i++) {
			DropItmArmament[] dropItms = mPlanes[i].dropItms;
			for(int j = 0; j < dropItms.Length; j++) {
				// Slot j on every plane gets masks[j], so masks needs at least as many entries as
				// the plane with the most slots.
				dropItms[j].itmMask = masks[j];
			}
		}
	}

	public int SlotCurIdxGet(DropItmArmament itm) {
		DropItmArmament[] dropItms = dropItmsCur;
		for(int i = 0; i < dropItms.Length; i++) {
			if(dropItms[i] == itm) {
				return i;
			}
		}

		return -1;
	}

	public DropItmArmament SlotCurGet(int idx) {
		return dropItmsCur[idx];
	}

	public void SlotHintSet(ARMAMENT type) {
		DropItmArmament[] dropItms = dropItmsCur;
		for(int i = 0; i < dropItms.Length; i++) {
			dropItms[i].typeHint = type;
		}
	}

	public void SlotHintReset() {
		DropItmArmament[] dropItms = dropItmsCur;
		for(int i = 0; i < dropItms.Length; i++) {
			dropItms[i].typeHint = ARMAMENT.NONE;
		}
	}

	public void SlotPrevReset() {
		SlotReset(dropItmsPrev);
	}

	public void SlotCurReset() {
		SlotReset(dropItmsCur);
	}

	public void SlotCurSet(ARMAMENT[] arms) {
		DropItmArmament[] dropItms = dropItmsCur;
		for(int i = 0; i < dropItms.Length; i++) {
			dropItms[i].type = arms[i];
		}
	}
	#endregion

	#region Private
	void SlotReset(DropItmArmament[] itms) {
		for(int i = 0; i < itms.Length; i++) {
			itms[i].Reset();
		}
	}

	void OnAnimate(float curT, bool isDone, object[] param) {
		float spd = (float)param[0];
		float lerpT = mAnimCurve.Evaluate(curT * spd);

		int prevIdx = mCurIdx;
		int nextIdx = mCurIdx + 1;
		// Indices wrap after 1, so only planes 0 and 1 take part in the scroll.
		if(nextIdx >= 2) {
			nextIdx = 0;
		}

		// With an offset of 215 and a curve value of 0.5, the outgoing plane sits at -107.5 and
		// the incoming one at 107.5.
		float posX = -mOffsetX * lerpT;

		mPlanes[prevIdx].PosXSet(posX);
		mPlanes[nextIdx].PosXSet(mOffsetX + posX);	

		if(isDone) {
			mPrevIdx = mCurIdx;
			mCurIdx = mCurIdx >= 1 ? 0 : mCurIdx + 1;
			// The plane that scrolled out is parked at +offset, the position the next scroll
			// brings it in from.
			mPlanes[prevIdx].PosXSet(mOffsetX);	
			mIsDone = true;

			if(OnNextDone != null) {
				OnNextDone();
			}
		}
	}
	#endregion
}
