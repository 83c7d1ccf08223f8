/*
 * Writes the reputation, VP and experience rewards into three labels, each formatted with
 * Util.StrNumberFormat and prefixed with a plus sign.
 */
using UnityEngine;

public class HUDRewards : MonoBehaviour
{
	[SerializeField] tk2dTextMesh mLblRewardRep;
	[SerializeField] tk2dTextMesh mLblRewardVp;
	[SerializeField] tk2dTextMesh mLblRewardExp;

	public void RewardSet(int rep, int vp, int exp)
	{
		mLblRewardRep.text = "+"+Util.StrNumberFormat(rep);
		mLblRewardVp.text = "+"+Util.StrNumberFormat(vp);
		mLblRewardExp.text = "+"+Util.StrNumberFormat(exp);
	}
}
