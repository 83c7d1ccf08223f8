using UnityEngine;

/// <summary>
/// Mission entries; their toggle buttons form one group, so at most one mission is selected.
/// </summary>
[RequireComponent(typeof(tk2dUIToggleButtonGroup))]
public class ScrollAreaMission : ScrollAreaBase<BtnMission> {
	private tk2dUIToggleButtonGroup mToggleGroup;

	/// <summary>
	/// The selected entry's index, -1 when none is.
	/// </summary>
	public int selectedIdx { get { return mToggleGroup==null ? -1 : mToggleGroup.SelectedIndex; } }

	//================================
	public BtnMission EntryAdd(string title, bool isLocked) {
		BtnMission entry = EntryCreate();
		entry.MissionLblSet(entry.itmIdx, title, isLocked);
		return entry;
	}

	/// <summary>
	/// Groups the toggles of the entries added so far and selects selectedIdx (-1 for none).
	/// </summary>
	public void ToggleItemSetup(int selectedIdx) {
		if(mToggleGroup==null) {
			mToggleGroup = GetComponent<tk2dUIToggleButtonGroup>();
		}

		tk2dUIToggleButton[] toggles = new tk2dUIToggleButton[entryCount];
		for(int i=0; i<toggles.Length; i++) {
			toggles[i] = EntryGet(i).toggleBtn;
		}
		mToggleGroup.AddNewToggleButtons(toggles);
		mToggleGroup.SelectedIndex = selectedIdx;
	}
}
