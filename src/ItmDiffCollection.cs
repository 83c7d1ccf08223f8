/*
 * Cycles through the ItmDiff puzzles under this object, handing out the next unfinished one and
 * recording finished ones for the remaining count.
 */
using System.Linq;
using System;
using UnityEngine;
using System.Collections.Generic;
using Activate.Unity.Util;

public class ItmDiffCollection : MonoBehaviour
{	
	private int mCurIdx = 0;
	private ItmDiff[] mItms;
	private List<ItmDiff> mListDone = new List<ItmDiff>();

	private ItmDiff mItmCur;

	public int itmRemaining {
		get {
			// mListDone only grows inside ItmNxtGet, so a just-finished puzzle counts only once
			// the next one is requested.
			return mItms.Length - mListDone.Count;
		}
	}

	void Awake() {
		mItms = GetComponentsInChildren<ItmDiff>(true);
		
		for(int i = 0; i < mItms.Length; i++) {
			mItms[i].Init();
		}
		
		mItms.Shuffle(new System.Random());
	}
	
	public ItmDiff ItmNxtGet() {
		
		// Keep track of which items have been done
		if(mItmCur != null && mItmCur.foundAll && !mListDone.Contains(mItmCur)) {
			mListDone.Add(mItmCur);
		}
		
		int startIdx = mCurIdx;
		while(true) {
			// Scanning starts after the current index and wraps; with 4 puzzles and index 3 it
			// checks 0, 1, 2 and then 3 before returning null.
			mCurIdx = (mCurIdx >= mItms.Length - 1) ? 0 : mCurIdx + 1;
			ItmDiff itm = mItms[mCurIdx];
			if(itm.foundAll == false){
				itm.gameObject.SetActive(true);
				itm.ResetOrient();
				mItmCur = itm;
				return itm;
			}
			
			// Looped through every item without finding one that is not done
			if(startIdx == mCurIdx) {
				break;
			}
		}
		
		return null;
	}	

}
