using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A scroll list made from one content prefab. Entries are numbered 0, 1, 2... in add order and
/// laid out in that order along one axis under mContent, which is moved back by the scroll offset.
/// The scroll position is the tk2d area's Value, 0 at the start and 1 at the end.
/// </summary>
public abstract class ScrollAreaBase<T> : MonoBehaviour where T : Component, IScrollItem {
	[SerializeField]
	private T mContentPrefab;

	[SerializeField]
	private tk2dUIScrollableArea mScrollArea;

	[SerializeField]
	private Transform mContent;

	/// <summary>
	/// Horizontal lists run to the right from x 0, vertical ones downwards from y 0.
	/// </summary>
	[SerializeField]
	private bool mIsVertical;

	[SerializeField]
	private float mSpacing;

	//--------------
	private List<T> mEntries = new List<T>();
	/// <summary>
	/// How many entries count towards the content length; -1 counts them all.
	/// </summary>
	private int mItmVisibleCount = -1;

	public T contentPrefab { get { return mContentPrefab; } }
	public float curRatio { get { return mScrollArea.Value; } }
	public int entryCount { get { return mEntries.Count; } }

	//================================
	protected T EntryCreate() {
		T entry = Instantiate<T>(mContentPrefab, mContent);
		entry.gameObject.SetActive(true);
		entry.itmIdx = mEntries.Count;
		mEntries.Add(entry);

		LayoutUpdate();
		return entry;
	}

	public T EntryGet(int idx) {
		return mEntries[idx];
	}

	public T ContentGet(int idx) {
		return mEntries[idx];
	}

	public void ClearAll() {
		for(int i=0; i<mEntries.Count; i++) {
			mEntries[i].gameObject.SetActive(false);
			Destroy(mEntries[i].gameObject);
		}
		mEntries.Clear();
		mItmVisibleCount = -1;
		mScrollArea.Value = 0f;

		LayoutUpdate();
	}

	public void ItmVisibleCountSet(int count) {
		mItmVisibleCount = count;
		LayoutUpdate();
	}

	/// <summary>
	/// True when the world position lies in the visible stretch of the list.
	/// </summary>
	public bool IsWithinViewArea(Vector3 pos) {
		Vector3 local = transform.InverseTransformPoint(pos);
		float along = mIsVertical ? -local.y : local.x;
		return along >= 0f && along < mScrollArea.VisibleAreaLength;
	}

	/// <summary>
	/// Steps back to the start of the previous entry.
	/// </summary>
	public void ScrollPrev() {
		float offset = OffsetCur();
		float target = 0f;
		float start = 0f;
		for(int i=0; i<mEntries.Count; i++) {
			if(start >= offset - 0.001f) break;
			target = start;
			start += EntryLength(mEntries[i]);
		}
		OffsetSet(target);
	}

	/// <summary>
	/// Steps on to the start of the next entry, no further than the end of the list.
	/// </summary>
	public void ScrollNxt() {
		float offset = OffsetCur();
		float start = 0f;
		for(int i=0; i<mEntries.Count; i++) {
			if(start > offset + 0.001f) break;
			start += EntryLength(mEntries[i]);
		}
		OffsetSet(Mathf.Min(start, ScrollRange()));
	}

	//=================================
	private float EntryLength(T entry) {
		return (mIsVertical ? entry.boundH : entry.boundW) + mSpacing;
	}

	private float ScrollRange() {
		return Mathf.Max(0f, mScrollArea.ContentLength - mScrollArea.VisibleAreaLength);
	}

	private float OffsetCur() {
		return mScrollArea.Value * ScrollRange();
	}

	private void OffsetSet(float offset) {
		float range = ScrollRange();
		mScrollArea.Value = range > 0f ? offset / range : 0f;
		ContentPosUpdate();
	}

	private void ContentPosUpdate() {
		float offset = OffsetCur();
		mContent.localPosition = mIsVertical ? new Vector3(0f, offset, 0f) : new Vector3(-offset, 0f, 0f);
	}

	private void LayoutUpdate() {
		int countVisible = mItmVisibleCount < 0 ? mEntries.Count : Mathf.Min(mItmVisibleCount, mEntries.Count);
		float start = 0f;
		float contentLength = 0f;
		for(int i=0; i<mEntries.Count; i++) {
			mEntries[i].transform.localPosition = mIsVertical ? new Vector3(0f, -start, 0f) : new Vector3(start, 0f, 0f);
			start += EntryLength(mEntries[i]);
			if(i < countVisible) contentLength = start - mSpacing;
		}

		// The offset is kept as the list grows or shrinks, within the new range.
		float offset = OffsetCur();
		mScrollArea.ContentLength = contentLength;
		OffsetSet(Mathf.Min(offset, ScrollRange()));
	}
}
