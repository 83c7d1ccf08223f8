/*
 * Tracks a group selection driven by the cursor. A caller passes in the result collection and the
 * candidate pool, then calls SelectionBegin, repeated SelectionUpdate and SelectionEnd, while
 * subclasses decide which items count. ItmAdd and ItmRemove fire OnSelected/OnDeSelected only when
 * membership changes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public abstract class AbstractGroupSelector<T> where T : ISelectable
{
	public Func<T, bool> mOnEachItmValidChk;
	protected ICollection<T> mResultList;
	protected IEnumerable<T> mAllList;

	//Selection State of Object
	public int numSelected { get { return mResultList.Count; } }

	/// <summary>
	/// Must run before SelectionBegin or numSelected, which read mResultList.
	/// </summary>
	public void ItmListSet(ICollection<T> resultList, IEnumerable<T> allList){
		mResultList = resultList;
		mAllList = allList;
	}

	public void SelectionBegin(Vector2 cursorPos) {
		foreach( var selectable in mResultList)
		{
			// Unity's Component equality also treats destroyed objects as null, so they are
			// skipped.
			if((Component)(object)selectable != null)
				selectable.OnDeSelected();
		}
		mResultList.Clear();
		OnSelectionBegin(cursorPos);
	}

	public void SelectionUpdate(Vector2 cursorPos){
		OnSelectionUpdate(cursorPos);
		SelectionGet();
	}

	protected abstract void OnSelectionBegin(Vector2 cursorPos);
	protected abstract void OnSelectionUpdate(Vector2 cursorPos);
	public abstract void SelectionEnd();
	protected abstract void SelectionGet ();

	protected void ItmAdd(T curItmSelect) {
		if (!mResultList.Contains (curItmSelect)) {
			curItmSelect.OnSelected ();
			mResultList.Add (curItmSelect);
		}
	}
	protected void ItmRemove(T curItmSelect) {
		if (mResultList.Contains (curItmSelect)) {
			curItmSelect.OnDeSelected ();
			mResultList.Remove (curItmSelect);
		}
	}
}
