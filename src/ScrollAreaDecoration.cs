using UnityEngine;

/// <summary>
/// Decoration entries for WndDecoration, in add order.
/// </summary>
public class ScrollAreaDecoration : ScrollAreaBase<BtnDecoration> {
	public BtnDecoration EntryAdd(DECORATIONS type, int count, Material matAvatar) {
		BtnDecoration entry = EntryCreate();
		entry.LblSet(type, entry.itmIdx, count, matAvatar);
		return entry;
	}
}
