/*
 * Tracks which unit type sits in each deploy slot. The array has GameDefs.DEPLOY_SLOT_MAX slots,
 * and each starts at UNITS.NONE. After each TypeSet, listeners get the whole config as compact
 * JSON.
 */
using System;
using Newtonsoft.Json;

public class CfgDeployInfoAtk : JsonCfg<CfgDeployInfoAtk>
{
	public event Action<string> mOnUpdate;

	[JsonProperty(Required = Required.Always)]
	private UNITS[] mDeployInfoType = new UNITS[GameDefs.DEPLOY_SLOT_MAX];

	[JsonIgnore]
	public UNITS[] deployTypes { get { return mDeployInfoType; } }
	[JsonIgnore]
	public int[] unitsCount { get {
			int[] unitCounts = new int[3];
			
			for (int i = 0; i < mDeployInfoType.Length; i++) 
			{
				UNITS unit = mDeployInfoType [i];

				if (unit != UNITS.NONE) 
				{
					unitCounts[(int)unit]++;
				}
			}
			
			return unitCounts;
		}
	}

	public CfgDeployInfoAtk()
	{
		// New arrays hold the enum's zero value, so every slot is set explicitly to NONE.
		for (int i = 0; i < GameDefs.DEPLOY_SLOT_MAX; i++) 
		{
			mDeployInfoType [i] = UNITS.NONE;
		}

	}

	/// <summary>
	/// Each read returns a fresh instance.
	/// </summary>
	public static CfgDeployInfoAtk defaultInfo
	{
		get
		{
			CfgDeployInfoAtk atkStrat = new CfgDeployInfoAtk ();

			return atkStrat;
		}
	}


	/// <summary>
	/// Returns the count of uniquely enum from passed in paramters
	/// </summary>
	public int CountGet(UNITS type)
	{
		if (type == UNITS.NONE) {
			return 0;
		}

		int count = 0;

		// The loop is bounded by DEPLOY_SLOT_MAX rather than the array's own length.
		for (int i = 0; i < GameDefs.DEPLOY_SLOT_MAX; i++)
		{
			if (mDeployInfoType[i] == type) 
			{
				count++;
			}
		}

		return count;
	}

	public bool IsEmpty()
	{
		for (int i = 0; i < GameDefs.DEPLOY_SLOT_MAX; i++) 
		{
			if (mDeployInfoType [i] != UNITS.NONE) {
				return false;
			}
		}

		return true;
	}

	public UNITS TypeGet(int slotIdx)
	{
		return mDeployInfoType [slotIdx];
	}

	public void TypeSet(UNITS type, int slotIdx)
	{
		mDeployInfoType [slotIdx] = type;
		NotifyUpdate ();
	}

	private void NotifyUpdate()
	{
		if (mOnUpdate != null) {
			mOnUpdate (JsonSerialize (Formatting.None));
		}
	}
}
