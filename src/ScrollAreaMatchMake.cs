using UnityEngine;
using System;

/// <summary>
/// Opponent rows for WndMatchMake; the caller fills each row, and every row's label updates are
/// passed on through mOnLblUpdate.
/// </summary>
public class ScrollAreaMatchMake : ScrollAreaBase<PanelMatchMakeEntry> {
	public event Action<tk2dTextMesh> mOnLblUpdate;

	//================================
	public PanelMatchMakeEntry EntryAdd() {
		PanelMatchMakeEntry entry = EntryCreate();
		entry.mOnLblUpdate += LblUpdate;
		return entry;
	}

	public void AtkCostUpdate(int cost) {
		for(int i=0; i<entryCount; i++) {
			EntryGet(i).LblAtkCostSet(cost);
		}
	}

	private void LblUpdate(tk2dTextMesh lbl) {
		if(mOnLblUpdate!=null) mOnLblUpdate(lbl);
	}
}
