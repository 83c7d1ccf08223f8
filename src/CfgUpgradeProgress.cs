/*
 * Stores the player's current upgrade level for each vocation in an array indexed by (int)VOC and
 * serializes it through JsonCfg. The constructor installs the static fallback, so a failed
 * JsonDeserialize yields defaultProgress, with every level at 1.
 */
using UnityEngine;
using Newtonsoft.Json;

[System.Serializable]
public class CfgUpgradeProgress : JsonCfg<CfgUpgradeProgress>
{
	#region INTERNAL

	[JsonProperty(Required = Required.Always)]
	[EnumArrayMap(typeof(CfgUpgradeInfo.VOC))]
	[SerializeField]
	int[] mInfoLvls = new int[(int)CfgUpgradeInfo.VOC.MAX];

	/// <summary>
	/// The handler is static to JsonCfg&lt;CfgUpgradeProgress&gt;, so the first constructed
	/// instance installs it for all later deserialization.
	/// </summary>
	public CfgUpgradeProgress()
	{
		if (mOnExceptionHandle == null)
			mOnExceptionHandle = OnExceptionHandle;
	}
	#endregion

	#region PUBLIC

	[JsonIgnore]
	public static CfgUpgradeProgress defaultProgress
	{
		get
		{
			CfgUpgradeProgress retProgress = new CfgUpgradeProgress();

			for(int i =0; i < retProgress.mInfoLvls.Length; i++)
			{
				retProgress.mInfoLvls[i] = 1;
			}

			return retProgress;
		}
	}

	public void UpgradeLvlCurSet(CfgUpgradeInfo.VOC voc, int lvl)
	{
		mInfoLvls[(int)voc] = lvl;
	}

	public int UpgradeLvlCurGet(CfgUpgradeInfo.VOC voc)
	{
		return mInfoLvls[(int)voc];
	}

	private static CfgUpgradeProgress OnExceptionHandle()
	{
		return defaultProgress;
	}
	#endregion
}
