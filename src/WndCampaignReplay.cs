/*
 * Mission picker window. On wake it reads the player's mission progress and the mission
 * description config, labels every mission button, locks the missions beyond the reached one and
 * selects the reached one in the toggle group. Start then scrolls so that the selected button is
 * in view. Later toggle changes update the index that selectedMission reports as a one-based
 * number. The buttons close the window or unlock every mission, and each click is also passed on
 * to listeners.
 */
using UnityEngine;
using System;

public class WndCampaignReplay : WndModalTransitionBase<WndCampaignReplay.BTN>
{
	public enum BTN
	{
		DONE,
		CLOSE,
        UNLOCK
	}

	[EnumArrayMapAttribute(typeof(BTN))]
	[SerializeField] private tk2dUIItem[] mBtns;

    /// <summary>
    /// One-based mission number of the selected toggle, so index 2 reads as mission 3.
    /// </summary>
    public int selectedMission
    {
        get
        {
            return mMissionIdx + 1;
        }
    }

    public event Action<BTN> mOnBtnClicked;

	[SerializeField] private TextAsset mCfgMissionDescription;

    public Action<int> mOnMissionSelect;
    
    private int mMissionIdx = 0;

    private tk2dUIToggleButtonGroup mToggleGroup;
    private BtnMission[] mBtnMissions;

	protected override void OnAwake()
	{
        mToggleGroup = GetComponentInChildren<tk2dUIToggleButtonGroup>();
        mToggleGroup.OnChange += OnToggleChange;

        var globalDataGame = GlobalDataGame.Instance;
        mMissionIdx = globalDataGame.missionProgress - 1;

        // load description file
        CfgMissionDescription cfgMissionDescription = CfgMissionDescription.JsonDeserialize(mCfgMissionDescription.text);

        // Build items
        mBtnMissions = GetComponentsInChildren<BtnMission>();
		// A progress of 0 gives -1, which is raised to 0; a progress beyond the button count is
		// held at the last button. With 5 buttons and progress 3 the index is 2, so buttons 0 to 2
		// are open and buttons 3 and 4 are locked.
		mMissionIdx = Mathf.Clamp(mMissionIdx, 0, mBtnMissions.Length - 1);
		for (int i = 0; i < mBtnMissions.Length; ++i )
		{
			CfgMissionDescription.Info missionInfo = cfgMissionDescription.mInfos[i];

			bool locked = i > mMissionIdx;
            mBtnMissions[i].MissionLblSet(i+1, missionInfo.mTitle, locked);
        }

        mToggleGroup.SelectedIndex = mMissionIdx;
	}

    void Start()
    {
        var toggleBtn = mToggleGroup.SelectedToggleButton;

        var scrollAreaView = GetComponentInChildren<tk2dUIScrollableArea>();
        // Maps the button's local x onto the 0..1 scroll range of the scrollable span: x 300 with
        // content 1000 and visible 400 gives 0.5.
        scrollAreaView.Value = toggleBtn.transform.localPosition.x / (scrollAreaView.ContentLength - scrollAreaView.VisibleAreaLength);
    }

	protected override tk2dUIItem[] BtnsGet()
	{
		return mBtns;
	}

	protected override void OnBtnClicked(BTN btnId)
	{
		switch(btnId)
		{
		case BTN.DONE:
            WndClose();
			break;
		case BTN.UNLOCK:
			UnlockAll();
			break;
		}

		// Raised for every button, after the window's own handling above.
		if(mOnBtnClicked != null)
			mOnBtnClicked(btnId);
	}

    /// <summary>
    /// Only the buttons are unlocked; the selected index stays as it was.
    /// </summary>
    void UnlockAll()
	{
        for (int i = 0; i < mBtnMissions.Length; ++i)
		{
			mBtnMissions[i].locked = false;
		}
    }

    private void OnToggleChange(tk2dUIToggleButtonGroup toggleGroup)
    {
        mMissionIdx = toggleGroup.SelectedIndex;
    }
}
