/*
 * Records the outcome of one defense: opponent account, win flag, vp/rp/xp, UTC date string,
 * per-unit deployed and destroyed counts, and a revenge flag. Private fields are serialized
 * through their JsonProperty attributes. Deserializing rejects unknown members, logs the error and
 * returns null.
 */
using UnityEngine;
using Newtonsoft.Json;

public class DefenseLog
{
	[JsonProperty(Required = Required.Always)]
	int mOppAccId;
	[JsonProperty(Required = Required.Always)]
	bool mIsWin;
	[JsonProperty(Required = Required.Always)]
	int mVp;
	[JsonProperty(Required = Required.Always)]
	int mRp;
	[JsonProperty(Required = Required.Always)]
	int mXp;
	[JsonProperty(Required = Required.Always)]
	string mDateUtc;

	/// <summary>
	/// Carries no JsonProperty, so it is neither written nor read; it is attached after loading
	/// through playerInfo.
	/// </summary>
	PlayerInfo mPlayerInfo;

	/// <summary>
	/// Three fixed slots indexed by (int)UNITS, so only unit values 0–2 fit.
	/// </summary>
	[JsonProperty(Required = Required.Always)]
	int[] mUnitsDeployed = new int[3];
	[JsonProperty(Required = Required.Always)]
	int[] mUnitsDestroyed = new int[3];

	/// <summary>
	/// JSON without this member still loads and keeps the initializer's true.
	/// </summary>
	[JsonProperty(Required = Required.Default)]
	bool mRevenge = true;

	/// <summary>
	/// Json.NET builds instances through this public parameterless constructor, so field
	/// initializers apply before JSON values.
	/// </summary>
	public DefenseLog() {}

	public DefenseLog(int accId, bool isWin, int vp, int rp, int xp, bool revenge)
	{
		mOppAccId = accId;
		// The date is stamped when the log is constructed, not when it is serialized.
		mDateUtc = DateTimeElapsed.DateUtcNowGet();
		mIsWin = isWin;
		mVp = vp;
		mRp = rp;
		mXp = xp;
		mRevenge = revenge;
	}

	[JsonIgnore]
	public int opponentAccId { get { return mOppAccId; } }
	[JsonIgnore]
	public PlayerInfo playerInfo { get { return mPlayerInfo; } set { mPlayerInfo = value; } }
	[JsonIgnore]
	public bool isWin{ get { return mIsWin; } }
	[JsonIgnore]
	public int vp { get { return mVp; } }
	[JsonIgnore]
	public int rp { get { return mRp; } }
	[JsonIgnore]
	public int xp { get { return mXp; } }
	[JsonIgnore]
	public string dateUtc { get { return mDateUtc; } }
	[JsonIgnore]
	public bool revenge { get { return mRevenge; } set { mRevenge = value; } }
	
	[JsonIgnore]
	public static DefenseLog defaultInfo {
		get {
			// Each read builds a new log stamped with the current date.
			DefenseLog retInfo = new DefenseLog(0, true, 0, 0, 0, false);

			return retInfo;
		}
	}

	[JsonIgnore]
	public int[] unitsDeployed
	{
		// Returns the live array, so changes the caller makes alter this log.
		get { return mUnitsDeployed; }
	}
	[JsonIgnore]
	public int[] unitsDestroyed
	{
		get { return mUnitsDestroyed; }
	}

	public void UnitDeployedSet(UNITS curUnit, int deployed)
	{
		mUnitsDeployed[(int)curUnit] = deployed;
	}

	public void UnitDestroyedSet(UNITS curUnit, int destroyed)
	{
		mUnitsDestroyed[(int)curUnit] = destroyed;
	}

	public string JsonSerialize()
	{
		return JsonConvert.SerializeObject(this, Formatting.None);
	}

	public static DefenseLog JsonDeserialize(string jsonCfg)
	{
		DefenseLog info = null;

		try
		{
			JsonSerializerSettings serializeSettings = new JsonSerializerSettings(); 
			serializeSettings.MissingMemberHandling = MissingMemberHandling.Error; 
			// Unknown members, or absent Required.Always members, throw; the catch logs the
			// message and leaves info null.
			info = JsonConvert.DeserializeObject< DefenseLog>(jsonCfg, serializeSettings);
		}
		catch (System.Exception ex)
		{
			Debug.LogError(ex.Message);
		}

		return info;
	}
}
