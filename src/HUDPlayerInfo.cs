/*
 * Fills a player info block: the name prefixed with the rank acronym, the level, the RP, VP and XP
 * counters, and a rank icon chosen from the level through PlayerInfo.RankAttrGet.
 */
using UnityEngine;

public class HUDPlayerInfo : MonoBehaviour
{
	public enum LBL
	{
		NAME,
		LVL,
		RP,
		VP,
		XP,
	}

	/// <summary>
	/// Indexed by LBL cast to int, so the array order must match the enum.
	/// </summary>
	[EnumArrayMap(typeof(LBL))]
	[SerializeField] tk2dTextMesh[] mLbls;
	[SerializeField] tk2dSprite mIconRank;

	public void Init(string curName, int lvl, int rp, int vp, int xp)
	{
		NameRankSet(curName, lvl);
		
		LblSet(LBL.RP, rp);
		LblSet(LBL.VP, vp);
		LblSet(LBL.XP, xp);
	}

	public void NameRankSet(string curName, int lvl)
	{
		PlayerInfo.RankAttr attr = PlayerInfo.RankAttrGet(lvl);
		LblSet(LBL.NAME, attr.mAcronym + " " + curName);
		LblSet(LBL.LVL, lvl);
		mIconRank.SetSprite(mIconRank.GetSpriteIdByName(attr.mSpriteName));
	}

	public void LblSet(LBL id, string txt)
	{
		mLbls[(int)id].text = txt;
	}

	public void LblSet(LBL id, int val)
	{
		tk2dTextMesh lbl = mLbls[(int)id];
		// A value of -1 or a missing label leaves the label unchanged, which lets callers skip
		// counters by passing -1.
		if(val == -1 || lbl == null)
			return;

		lbl.text = Util.StrNumberFormat(val);
	}
}
