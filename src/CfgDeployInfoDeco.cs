/*
 * Counts how many of each decoration type have been placed, with each type capped by
 * MAX_PLACEABLE. Only a change in the counts is sent as compact JSON to mOnUpdate subscribers.
 * Adding at the cap or removing at zero just logs. JsonDeserialize loads a saved config and pads a
 * short count array to the current enum size. On any error it falls back to a fresh all-zero
 * instance.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

public class CfgDeployInfoDeco : JsonCfg<CfgDeployInfoDeco>
{
	public event Action<string> mOnUpdate;

	[JsonProperty(Required = Required.Always)]
	private int[] mDeployCount = new int[(int)DECORATIONS.MAX];
	/// <summary>
	/// The per-type cap is read by casting the decoration enum to an index. As a private field with
	/// no JsonProperty, it is not serialized.
	/// </summary>
	private readonly int[] MAX_PLACEABLE = new int[]{2, 2, 2, 2, 2, 2, 2, 2, 2};


	[JsonIgnore]
	public static CfgDeployInfoDeco defaultInfo
	{
		get
		{
			CfgDeployInfoDeco decoInfo = new CfgDeployInfoDeco ();


			return decoInfo;
		}
	}

	public CfgDeployInfoDeco()
	{
		for (int i = 0; i < mDeployCount.Length; i++) 
		{
			mDeployCount [i] = 0;
		}
	}

	/// <summary>
	/// Returns the remaining that we can place down
	/// </summary>

	public int RemainingGet(DECORATIONS deco)
	{
		if (!IndexVerify (deco)) {
			return MAX_PLACEABLE [(int)deco];
		}

		// Cap minus placed, floored at zero. With a cap of 2, one placed leaves 1, and a loaded
		// count of 3 gives 0.
		int remainingCnt = MAX_PLACEABLE[(int)deco] - mDeployCount [(int)deco];

		remainingCnt = remainingCnt < 0 ? 0 : remainingCnt;

		return remainingCnt;
	}

	/// <summary>
	/// Returns the count of uniquely enum from passed in paramters
	/// </summary>
	public int CountGet(DECORATIONS deco)
	{
		if (!IndexVerify (deco)) {
			return 0;
		}

		return mDeployCount [(int)deco];
	}

	public void CountAdd(DECORATIONS deco)
	{
		if (!IndexVerify (deco)) {
			return;
		}

		int idx = (int)deco;

		// A refused add does not notify, so listeners see only real changes.
		if (mDeployCount [idx] >= MAX_PLACEABLE [idx]) {
			Debug.Log ("EXCEEDED");
			return;
		}
		mDeployCount [idx] ++;
		NotifyUpdate ();
	}

	public void CountRemove(DECORATIONS deco)
	{
		if (!IndexVerify (deco)) {
			return;
		}

		int idx = (int)deco;

		if (mDeployCount [idx] <= 0) {
			Debug.Log ("CANNOT DEDUCT");
			return;
		}
			
		mDeployCount [idx] --;
		
		NotifyUpdate ();
	}

	public void SlotInfoReset()
	{
		// Notifies even when every count was already zero.
		for (int i = 0; i < mDeployCount.Length; i++) 
		{
			mDeployCount [i] = 0;
		}

		NotifyUpdate ();
	}
		
	bool IndexVerify(DECORATIONS type)
	{
		int idx = (int)type;
		// Checks only the upper bound against the count array's length.
		bool isValid = idx < mDeployCount.Length;
		return isValid; 
	}

	void NotifyUpdate()
	{
		if (mOnUpdate != null) {
			mOnUpdate (JsonSerialize (Formatting.None));
		}
	}

	private void OnDeserializeVerify()
	{
		// Pads older, shorter saves to 9 entries with zeros; a longer array would overflow padded.
		if (mDeployCount.Length != (int)DECORATIONS.MAX) {
			Debug.Log ("DECO DEPLOY NEEDS AN UPDATE");
			int[] padded = new int[(int)DECORATIONS.MAX];
			for (int i = 0; i < mDeployCount.Length; i++) 
			{
				padded [i] = mDeployCount [i];
			}
			mDeployCount = padded;
		}
	}

	public static CfgDeployInfoDeco JsonDeserialize(string json)
	{
		// Starting from a fresh default means a failed parse returns all zeros rather than
		// throwing.
		CfgDeployInfoDeco cfg = defaultInfo;
		try {
			JsonSerializerSettings jsonSetting = new JsonSerializerSettings ();
			// Unknown properties in the JSON throw, and the required mDeployCount must be present,
			// so in both cases the catch returns the default.
			jsonSetting.MissingMemberHandling = MissingMemberHandling.Error;
			cfg = JsonConvert.DeserializeObject<CfgDeployInfoDeco> (json, jsonSetting);
			cfg.OnDeserializeVerify ();
		} catch (Exception e) {
			Debug.LogError ("CfgDeployInfoDeco Json Error:" + e.Message);
		}

		return cfg;
	}
}
