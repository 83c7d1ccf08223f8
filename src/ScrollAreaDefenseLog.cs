using UnityEngine;

/// <summary>
/// Defense report rows for WndDefenseLog; a row's index is its place in add order.
/// </summary>
public class ScrollAreaDefenseLog : ScrollAreaBase<PanelDefenseEntry> {
	public PanelDefenseEntry EntryAdd(string oppName, int oppLvl, bool isWin, int vp, int rp, int[] deployed, int[] destroyed, string lblTime, bool revenge) {
		PanelDefenseEntry entry = EntryCreate();
		entry.EntrySet(oppName, oppLvl, isWin, vp, rp, deployed, destroyed, lblTime, revenge);
		return entry;
	}
}
