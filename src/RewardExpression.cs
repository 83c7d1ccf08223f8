/*
 * Holds reward formulas as strings: one Attr of rp, vp and xp formulas for each attack or defence
 * outcome, plus a unit-destroyed bonus formula. Deserializing throws on JSON members the type
 * lacks.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

public struct RewardExpression {
	public Attr mAtkWon;
	public Attr mAtkLost;
	public Attr mDefWon;
	public Attr mDefLost;
	public string mUnitDestroyedBonus;

	public string JsonSerialize() {	
		return JsonConvert.SerializeObject(this, Formatting.Indented);
	}

	public static RewardExpression JsonDeserialize(string jsonCfg) {	
		JsonSerializerSettings setting = new JsonSerializerSettings();
		setting.MissingMemberHandling = MissingMemberHandling.Error;
		return JsonConvert.DeserializeObject<RewardExpression>(jsonCfg, setting);
	}

	public struct Attr {
		public string mRp;
		public string mVp;
		public string mXp;
	}
}
