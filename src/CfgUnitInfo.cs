/*
 * Describes one unit or structure type: name and description, combat numbers in Attr, spec strings
 * in MiscInfo, and a damage rating per unit category. Every field is required when read from JSON,
 * and the getters return the stored values.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;

[Serializable]
public class CfgUnitInfo 
{
	[SerializeField]
	[JsonProperty(Required=Required.Always) ]
	private string							mName;
	[SerializeField]
	[JsonProperty(Required=Required.Always) ]
	private string							mDescription;
	[SerializeField]
	[JsonProperty(Required=Required.Always) ]
	private Attr							mAttr;
	[SerializeField]
	[JsonProperty(Required=Required.Always) ]
	private MiscInfo						mMiscInfo;

	/// <summary>
	/// Indexed by UNIT_CATEGORY cast to int; it is sized to two entries by default.
	/// </summary>
	[SerializeField]
	[JsonProperty(Required=Required.Always) ]
	[EnumArrayMap(typeof(UNIT_CATEGORY))]
	private DMG_RATING[]				mDmgRatings	= new DMG_RATING[2];

		
	//==================================================
	// GETTERS
	//==================================================
	[JsonIgnore]
	public static CfgUnitInfo defaultInfo{
		get{
			// Builds a new instance each time. mAttr and mMiscInfo stay at struct defaults, so
			// every number is zero, every spec string is null and both ratings hold the enum's
			// zero value.
			return new CfgUnitInfo(){mName="UNIT_DEFAULT", mDmgRatings=new DMG_RATING[2], mDescription="DESC"};
		}
	}
	[JsonIgnore]
	public string name
	{
		get{
			return mName;
		}
	}	

	[JsonIgnore]
	public string description
	{
		get{
			return mDescription;
		}
	}	

	[JsonIgnore]
	public Attr attribute
	{
		get{
			// Attr is a struct, so the getter returns a copy; changing that copy does not alter
			// the stored attributes.
			return mAttr;
		}
	}
	
	[JsonIgnore]
	public MiscInfo miscInfo{
		get{
			return mMiscInfo;
		}
	}

	public DMG_RATING DamageRatingGet(UNIT_CATEGORY cat)
	{
		// NONE returns DMG_RATING.NO without touching the array; other categories are cast to int
		// and used as indices, so their values must fall within the array's length.
		if( cat == UNIT_CATEGORY.NONE )
		{
			return DMG_RATING.NO;
		}

		return mDmgRatings[(int)cat];
	}

	/// <summary>
	/// Hit points, damage per shot, speed, rate of fire, range and cost; these are the base values
	/// that the facade's upgrade lookups scale.
	/// </summary>
	[Serializable]
	public struct Attr
	{
		[SerializeField]
		[JsonProperty(Required=Required.Always) ]
		public int				mHP;
		[JsonProperty(Required=Required.Always) ]
		[SerializeField]
		public int				mDmgPerShot;		
		[JsonProperty(Required=Required.Always) ]
		[SerializeField]
		public int				mSpd;

		[JsonProperty(Required=Required.Always) ]
		[SerializeField]	
		public float			mRateOfFire;
		[SerializeField]
		[JsonProperty(Required=Required.Always) ]
		public float			mRange;
		[SerializeField]
		[JsonProperty(Required=Required.Always) ]
		public int				mUnitCost;

		public Attr(int hp, int dmgPerShot, int spd, float rateOfFire, float range, int cost)
		{
			mHP			= hp;
			mDmgPerShot	= dmgPerShot;
			mSpd		= spd;
			mRateOfFire	= rateOfFire;
			mRange		= range;
			mUnitCost	= cost;
		}
	}

	/// <summary>
	/// Spec values are kept as strings, so they are shown as given and take part in no calculation
	/// here.
	/// </summary>
	[Serializable]
	public struct MiscInfo
	{
		[JsonProperty(Required=Required.Always) ]
		[SerializeField]
		public string 			mLength;
		[SerializeField]
		[JsonProperty(Required=Required.Always) ]
		public string 			mWindSpan;
		[JsonProperty(Required=Required.Always) ]
		[SerializeField]
		public string 			mHeight;

		[SerializeField]
		[JsonProperty(Required=Required.Always) ]
		public string 			mMaxSpd;

		[JsonProperty(Required=Required.Always) ]
		[SerializeField]
		public string 			mCeiling;

		[JsonProperty(Required=Required.Always) ]
		[SerializeField]	
		public string 			mMaxRange;

		[SerializeField]
		[JsonProperty(Required=Required.Always) ]
		public string 			mCombatRadius;
	}

}
