/*
 * Fills the end-of-battle modal. RewardsSet writes the title, the heading and the RP, VP and XP
 * amounts. In loss mode it paints them red, hides the bonus heading and moves the casualty heading
 * to y 0. UnitCasualtySet creates one avatar per unit type that has casualties, lays the avatars
 * out and centres the row, and shows the "none" label when nothing was added. Label, icon and
 * button arrays are indexed by enum value, so their serialized order must match the enums.
 */
using UnityEngine;
using System.Collections.Generic;

// Win or Lose, popped up at the end of each RTS battle, displaying RP, VP rewards and casualty info
public class WndGameEndSummary : WndModalTransitionBase<WndGameEndSummary.BTN> {
	public enum BTN {
		NONE = -1,
		RETURN
	}

	public enum MODE {
		REWARD,
		LOSS
	}

	private enum LBL {
		RP,
		VP,
		XP
	}

	[SerializeField][EnumArrayMapAttribute(typeof(BTN))] private tk2dUIItem[] mBtns;


    [SerializeField]
    private tk2dTextMesh mLblTitle;

    [SerializeField][EnumArrayMapAttribute(typeof(LBL))] private tk2dTextMesh[] mLblRewards;
	[SerializeField][EnumArrayMapAttribute(typeof(LBL))] private tk2dTextMesh[] mLblRewardsBonus;
	[SerializeField][EnumArrayMapAttribute(typeof(LBL))] private tk2dSprite[] mLblIcons;

	[SerializeField] private tk2dTextMesh mLblRewardHeading;
	[SerializeField] private tk2dTextMesh mLblRewardHeadingBonus;

    [SerializeField] 
    private tk2dTextMesh mLblCasualtyHeading;
	[SerializeField] private tk2dTextMesh mLblCasualtyNone;

	[SerializeField] private LayoutSizerDynamic mLayoutSizer;
	[SerializeField] private UnitAvatarCount mPrefabAvatar;

    public string title {
        set { mLblTitle.text = value; }
    }

    public string rewardHeading {
        set { mLblRewardHeading.text = value;  }
    }
		
	protected override void OnAwake() {
	
	}

	public void RewardsSet(MODE mode, int rp, int vp, int xp) {
        // These lines overwrite the title and heading, so any text set earlier through the title
        // or rewardHeading setters is replaced.
        mLblTitle.text = mode == MODE.LOSS? "DEFEATED!": "VICTORY!";
        mLblRewardHeading.text = mode == MODE.LOSS? "Losses:": "Rewards:";

		LblRewardSet(LBL.RP, rp);
		LblRewardSet(LBL.VP, vp);
		LblRewardSet(LBL.XP, xp);

		if(mode == MODE.LOSS) {
			Color colLoss = new Color(1,0,0);
			mLblRewardHeading.color = colLoss;
			LblRewardColorSet(LBL.VP, colLoss);
			LblRewardColorSet(LBL.RP, colLoss);
			LblRewardColorSet(LBL.XP, colLoss);
			// Passing all zeros takes the branch of RewardsBonusSet that hides the bonus heading
			// and repositions the reward heading.
			RewardsBonusSet(0,0,0);

			Vector3 casualtyPos = mLblCasualtyHeading.transform.localPosition;
			casualtyPos.y = 0f;
			mLblCasualtyHeading.transform.localPosition = casualtyPos;
		}
	}

	public void RewardsBonusSet(int rp, int vp, int xp = 0) {
		// When all three values are zero, the bonus heading is hidden and the reward heading moves
		// to local y 0.4. Otherwise only the VP bonus label is written.
		if(rp == 0 && vp ==0 && xp == 0) {
			mLblRewardHeadingBonus.gameObject.SetActive(false);

			Transform cur = mLblRewardHeading.transform;
			Vector3 pos = cur.localPosition;
			pos.y = 0.4f;
			cur.localPosition = pos;
			return;
		}

		mLblRewardsBonus[(int)LBL.VP].text = vp.ToString();
	}

	public void UnitCasualtySet(int[] unitCasualty) {
		List<UnitAvatarCount> addedAvatars = new List<UnitAvatarCount>();

		// Only the first three entries are read, and each index is cast to UNITS, so the array
		// needs at least three entries. For example, {0,2,1} creates two avatars, for UNITS values
		// 1 and 2.
		for(int i = 0;i < 3;i++) {
			if(unitCasualty[i] <= 0) { continue; }

			UnitAvatarCount itmAvatar = Instantiate<UnitAvatarCount>(mPrefabAvatar);
			itmAvatar.gameObject.SetActive(true);
			itmAvatar.CountSet((UNITS)i, unitCasualty[i]);

			addedAvatars.Add(itmAvatar);

			UiItmAdd(itmAvatar.gameObject);
		}

		// The value from AssignPos is halved and negated as the sizer's x. For example, 6 puts the
		// sizer at x = -3.
		float spacing = mLayoutSizer.AssignPos<UnitAvatarCount>(addedAvatars.ToArray());
		Transform cur = mLayoutSizer.transform;
		Vector3 pos = cur.localPosition;

		pos.x = -spacing * 0.5f;
		cur.localPosition = pos;

		// The "none" label appears only when no type had a positive count.
		mLblCasualtyNone.gameObject.SetActive(addedAvatars.Count == 0);
	}


	protected override tk2dUIItem[] BtnsGet() {
		return mBtns;
	}

	private void LblRewardSet(LBL id, int val) {
		mLblRewards[(int)id].text = Util.StrNumberFormat(val);
	}

	private void LblRewardColorSet(LBL id, Color col) {
		mLblRewards[(int)id].color = col;
		mLblIcons[(int)id].color = col;
	}
}
