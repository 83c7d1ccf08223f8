/*
 * One difference puzzle. Init picks up to ten random ItmAttr children as the items to find, and
 * HitTestEval marks them found from hit rigidbodies and counts progress. The orientation members
 * rotate and scale every TrackBallRotate together. ResetOrient picks a fresh random axis used by
 * rotation and rotationAdd. ItmCurRotationGet must run before rotationAdd so each rotate has a
 * starting rotation to add to.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItmDiff : MonoBehaviour
{
	public enum STATUS {
		INVALID,
		FOUNDED,
		HIT,
		ALL_FOUND,
	}

	private const int MAX_ITM = 10;

	[SerializeField] private Transform mItmContainer;
	[SerializeField] private TrackBallRotate[] mRotates;	// First rotate is the main rotate and the rest is to sync the rotation
	[SerializeField] private string mName;

	private ItmAttr[] mItmsAll;
	private ItmAttr[] mItms;
	
	private Transform mTrans;
	private int mFoundCount = 0;

	private Quaternion[] mStartRotCur;
	private Vector3 mAxisCur = Vector3.zero;

	public string itmName {
		get {
			return mName;
		}
	}

	public float scale {
		set {
			for(int i = 0; i < mRotates.Length; i++) {
				mRotates[i].transform.localScale = new Vector3(value, value, value);
			}
		}
	}

	public float rotation {
		set {			
			for(int i = 0; i < mRotates.Length; i++) {
				mRotates[i].transform.localRotation = Quaternion.AngleAxis(value, mAxisCur);
			}
		}
	}

	public float rotationAdd {
		set {			
			for(int i = 0; i < mRotates.Length; i++) {
				mRotates[i].transform.localRotation = Quaternion.AngleAxis(value, mAxisCur) * mStartRotCur[i];
			}
		}
	}

	public bool trackBallRotateEnable {
		set {
			for(int i = 0; i < mRotates.Length; i++) {
				mRotates[i].enabled = value;
			}
		}
	}

	public string lblFound {
		get {
			return string.Format("{0}/{1}", mFoundCount, mItms.Length);
		}
	}

	public bool foundAll {
		get {
			return mFoundCount >= mItms.Length;
		}
	}

	#region Public
	public void Init() {
		mTrans = GetComponent<Transform>();
		
		mItmsAll = mItmContainer.GetComponentsInChildren<ItmAttr>(true);
		for(int i = 0; i < mItmsAll.Length; i++) {
			mItmsAll[i].Init(null, null);
			mItmsAll[i].Activate(false);
		}

		List<ItmAttr> itms = new List<ItmAttr>();
		// With 14 candidates, 10 are used; with 6 candidates, all 6 are.
		int itmCount = mItmsAll.Length < MAX_ITM ? mItmsAll.Length : MAX_ITM;
		// Draws random indices until enough distinct items are picked; repeats are skipped, and
		// itmCount never exceeds the candidate count, so enough distinct items exist.
		while(itms.Count < itmCount) {
			ItmAttr itm = mItmsAll[UnityEngine.Random.Range(0, mItmsAll.Length)];
			if(!itms.Contains(itm)) {
				itms.Add(itm);
				itm.Activate(true);
			}
		}
		mItms = itms.ToArray();
		
		mStartRotCur = new Quaternion[mRotates.Length];
	}

    public STATUS HitTestEval(Rigidbody itemHit) {
		
		if(itemHit == null) { return STATUS.INVALID; }
		// Once everything is found, every further hit reports ALL_FOUND, even on a listed body;
		// with no items this holds from the start.
		if(mFoundCount >= mItms.Length) { return STATUS.ALL_FOUND; }
		
		for(int i = 0; i < mItms.Length; i++) {
			ItmAttr attr = mItms[i];
			
            if (attr.body == itemHit)
            {
                // A repeat hit on a found item reports FOUNDED and is not counted again. With 3
                // items and 2 found, a first hit on the third raises the count to 3 and returns
                // ALL_FOUND.
                STATUS status = attr.founded ? STATUS.FOUNDED : STATUS.HIT;
                attr.founded = true;

                if (status == STATUS.HIT) {
                    if ((++mFoundCount) >= mItms.Length) {
                        status = STATUS.ALL_FOUND;
                    }

                    print(lblFound);
                }
                
				return status;
			}
		}
		
		return STATUS.INVALID;
	}

	public void ResetOrient() {
		for(int i = 0; i < mRotates.Length; i++) {
			mRotates[i].enabled = true;
			mRotates[i].Reset();
		}
		mTrans.localScale = Vector3.one;

		// Each component is drawn from 0 to 1, so the axis never points along a negative
		// direction.
		mAxisCur = new Vector3(UnityEngine.Random.Range(0.0f, 1.0f), UnityEngine.Random.Range(0.0f, 1.0f), UnityEngine.Random.Range(0.0f, 1.0f));
	}

	public void ItmCurRotationGet() {
		for(int i = 0; i < mRotates.Length; i++) {
			mStartRotCur[i] = mRotates[i].transform.localRotation;
		}
	}

	/// <summary>
	/// This is used to determine if the object left rotate has been touched
	/// </summary>
	/// <returns><c>true</c>, if the left object is rotating, <c>false</c> otherwise.</returns>
	public bool IsItmLeftRotating() {
		return mRotates[0].isRotating;
	}
	#endregion
}
