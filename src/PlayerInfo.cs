using UnityEngine;

public class PlayerInfo
{
	/// <summary>
	/// The level cap. EXP_LVL_MAP holds 40 entries, but only the first 35 are used for levels; its
	/// length also sets the top rank threshold.
	/// </summary>
	private const int LVL_MAX = 35;
	/// <summary>
	/// Total XP needed to reach each level, where index = level - 1; e.g. 250 XP reaches level 10.
	/// </summary>
	private static int[] EXP_LVL_MAP = 
	{
		0,		//1
		10,			//2
		23,			//3
		40,			//4
		63,			//5
		90,			//6
		123,		//7
		160,		//8
		203,		//9
		250,		//10
		303,		//11
		360,		//12
		423,		//13
		490,		//14
		563,		//15
		640,		//16
		723,		//17
		810,		//18
		903,		//19
		1000,		//20
		1103,		//21
		1210,		//22
		1323,		//23
		1440,		//24
		1563,		//25
		1690,		//26
		1823,		//27
		1960,		//28
		2103,		//29
		2250,		//30
		2500,		//31
		2700,		//32
		3000,		//33
		3500,		//34
		4500,		//35
		4700,		//36
		4900,		//37
		5100,		//38
		5400,		//39
		6000,		//40
	};

	int mAccId;
	string mName;
	int mLvl;
	int mPtsRep;
	int mPtsExp;

	public PlayerInfo(int accountId, string playerName, int ptsExp, int ptsRep)
	{
		mAccId = accountId;
		mName = playerName;
		mPtsRep = ptsRep;
		mPtsExp = ptsExp;
		// The level is derived from XP and never set directly.
		mLvl = LevelGet(mPtsExp);
	}

	public int accountId
	{
		get { return mAccId; }
	}
	public string name
	{
		get { return mName; }
	}
	public int level
	{
		get { return mLvl; }
	}
	/// <summary>
	/// eg. [MAJ] Test <br/>
	/// Get the [MAJ] prepended name
	/// </summary>
	/// <value>The name with rank.</value>
	public string nameWithRank
	{
		// Appends the rank acronym, e.g. "CPT Name" from level 10.
		get { return RankAttrGet(mLvl).mAcronym + " " + mName; }
	}
	public int rep
	{
		get { return mPtsRep; }
	}
	public int expCur
	{
		get { return mPtsExp; }
	}
	/// <summary>
	/// Gets the current XP from THIS LEVEL. <br/>
	/// Eg: Info.LVL 10.
	///  Upgrade Exp to: 200 <br/>
	/// Currently have 150. Get: 50<br/>
	/// (mPtsExp - expLvlCur) <br/>
	/// </summary>
	/// <value>xp as per level.</value>
	public int expFromLvlCur
	{
		// Progress within the current level, never negative.
		get { return Mathf.Clamp((mPtsExp - ExpGet(mLvl)), 0, EXP_LVL_MAP[LVL_MAX - 1]); }
	}
	public int expLvlCur
	{
		get { return ExpGet(mLvl); }
	}
	public int expLvlNext
	{
		// At level 35 this returns the level-35 threshold again, because ExpGet clamps.
		get { return ExpGet(mLvl + 1); }
	}

	public static PlayerInfo defaultInfo
	{
		get { 
			return new PlayerInfo(0, "Test", 100, 50);
		}
	}

	/// <summary>
	/// Updates the Exp & relevant data, outputs any lvlup & rank changes.
	/// To get the proper XP display use the two method: ExpGetFromLvl and ExpLvlNext 
	/// Example: ExpGetFromLvl = 50 and ExpLvlNext = 300 <br/>
	/// The xp bar normalization can be: 50/300 
	/// </summary>
	/// <param name="expUpd">Exp upd.</param>
	/// <param name="lvlup">If set to <c>true</c> lvlup.</param>
	/// <param name="rankChg">If set to <c>true</c> rank chg.</param>
	public void ExpUpdate(int expUpd, out bool lvlup, out bool rankChg)
	{
		lvlup = false;
		rankChg = false;
		// The rank is read before XP changes so it can be compared after.
		RankAttr curRank = RankAttrGet(mLvl);

		mPtsExp += expUpd;
		// XP is capped at the level-35 threshold, 4500, so the level can never exceed LVL_MAX.
		int cap = EXP_LVL_MAP[LVL_MAX - 1];
		if(mPtsExp > cap)
		{
			mPtsExp = cap;
		}
		int newLvl = LevelGet(mPtsExp);
		RankAttr newRank = RankAttrGet(newLvl);

		if (newLvl != mLvl)
		{
			mLvl = newLvl;
			lvlup = true;
		}
		// Ranks change every 5 levels, so a level-up does not always bring a rank change.
		if (newRank.mAcronym != curRank.mAcronym)
		{
			rankChg = true;
		}
	}

	public void RepUpdate(int repUpd)
	{
		mPtsRep += repUpd;
		// clamp to 0
		if(mPtsRep < 0)
		{
			mPtsRep = 0;
		}
	}

	/// <summary>
	/// Scans down from level 35 and returns the first threshold met, e.g. 100 XP gives level 9 (203
	/// &gt; 100 ≥ 90 is level 6 … actually 100 ≥ 90 gives 6). Negative XP gives 1.
	/// </summary>
	public static int LevelGet(int expPts)
	{
		int mapIdx = LVL_MAX;

		while(mapIdx-- > 0)
		{
			if(expPts >= EXP_LVL_MAP[mapIdx])
			{
				return mapIdx + 1;
			}				
		}
		
		return 1;
	}

	public static int ExpGet(int lvl)
	{
		int clamp = Mathf.Clamp(lvl - 1, 0, LVL_MAX - 1);
		return EXP_LVL_MAP[clamp];
	}

	/// <summary>
	/// Since the level never exceeds 35 and the map length is 40, Lieutenant General is never
	/// reached from level alone.
	/// </summary>
	public static RankAttr RankAttrGet(int lvl)
	{
		if(lvl >= EXP_LVL_MAP.Length)
		{
			return new RankAttr("Lieutenant General", "LG", "icon_rank_lg");
		}
		else if(lvl >= 35)
		{
			return new RankAttr("Major General ", "MG", "icon_rank_mg");
		}
		else if(lvl >= 30)
		{
			return new RankAttr("Brigadier General", "BG", "icon_rank_bg");
		}
		else if(lvl >= 25)
		{
			return new RankAttr("Colonel", "COL", "icon_rank_col");
		}
		else if(lvl >= 20)
		{
			return new RankAttr("Lieutenant Colonel", "LTC", "icon_rank_ltc");
		}
		else if(lvl >= 15)
		{
			return new RankAttr("Major", "MAJ", "icon_rank_maj");
		}
		else if(lvl >= 10)
		{
			return new RankAttr("Captain", "CPT", "icon_rank_cpt");
		}
		else if(lvl >= 5)
		{
			return new RankAttr("Lieutenant", "LTA", "icon_rank_lta");
		}
		return new RankAttr("2nd Lieutenant", "2LT", "icon_rank_2lt");
	}

	public struct RankAttr
	{
		public RankAttr(string name, string acronym, string spriteName)
		{
			mName = name;
			mAcronym = acronym;
			mSpriteName = spriteName;
		}

		public string mName;
		public string mAcronym;
		public string mSpriteName;
	};
}
