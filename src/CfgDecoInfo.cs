/*
 * Decoration settings loaded from JSON, with one entry per decoration enum value holding its type,
 * name and cost.
 */
using UnityEngine;
using Newtonsoft.Json;


[System.Serializable]
public class CfgDecoInfo : JsonCfg<CfgDecoInfo> 
{
	[SerializeField]
	[JsonProperty(Required = Required.Always)]
	[EnumArrayMapAttribute(typeof(DECORATIONS))]
	private Attr[] mInfos;

	/// <summary>
	/// Indexes by the enum's integer value, so a value past the array end throws.
	/// </summary>
	public Attr AttrGet(DECORATIONS type){ return mInfos [(int) type]; }

	[System.Serializable]
	public struct Attr
	{
		[SerializeField]
		[JsonProperty(Required = Required.Always)]
		private DECORATIONS mType;
		[SerializeField]
		[JsonProperty(Required = Required.Always)]
		private string mName;
		[SerializeField]
		[JsonProperty(Required = Required.Always)]
		private int mCost;

		[JsonIgnore]
		public DECORATIONS type{ get { return mType; } }
		[JsonIgnore]
		public string name{ get { return mName; } }
		[JsonIgnore]
		public int cost{ get { return mCost; } }
	}
}
