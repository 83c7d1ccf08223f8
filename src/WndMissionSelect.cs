/*
 * A modal window that lists six missions in a scroll area. When DONE is pressed, it fades to the
 * scene whose index matches the selected entry.
 */
using UnityEngine;

public class WndMissionSelect : WndModalTransitionBase<WndMissionSelect.BTN> {
	public enum BTN {
		CLOSE,
	
		SCROLL_L,
		SCROLL_R,

		DONE
	}

	[SerializeField]
	[EnumArrayMap(typeof(BTN))]
	private tk2dUIItem[] mBtns;

	[SerializeField]
	private ScrollAreaMission mScrollArea;

	//================================
	protected override void OnAwake() {
		// Parallel to the scenes array in OnBtnClicked, so a mission added here needs a scene at
		// the same index there.
		string[] missionNames = new string[6] { "Sky Recon", 
												"Supply Drop", 
												"RapidRefuel",
												"Sub Hunt",
												"Spot the Enemy",
												"Spot the Difference" };

		for(int i=0; i<missionNames.Length; i++) {
			BtnMission entry = mScrollArea.EntryAdd(missionNames[i], false);
		}

		// DONE treats a selectedIdx of -1 as nothing chosen.
		mScrollArea.ToggleItemSetup(-1);
	}

	protected override void OnBtnClicked(BTN btnId) {
		string[] scenes = new string[6] {"SceneMission1",
										 "SceneMission2",
										 "SceneRapidRefuel",
										 "SceneMission3",
										 "SceneSpotTheEnemy",
										 "SceneSpotTheDifference" };

		switch(btnId) {
		case BTN.SCROLL_L: {
			mScrollArea.ScrollPrev();
			break;
		}

		case BTN.SCROLL_R: {
			mScrollArea.ScrollNxt();
			break;
		}

		case BTN.DONE: {
			int idx = mScrollArea.selectedIdx;
			print("GOTO MISSION:"+idx);
			// With no selection, DONE does nothing and the window stays open.
			if(idx!=-1) {
				SceneMgr.Instance.overlayColor = Color.white;
				SceneMgr.Instance.SetNextScene(scenes[idx], SceneMgr.TRANSITION.FADE);
			}
			break;
		}
		}
	}

	protected override tk2dUIItem[] BtnsGet() {
		return mBtns;
	}
}
