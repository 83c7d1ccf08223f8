using UnityEngine;
using Newtonsoft.Json;
using System.Collections.Generic;

/// <summary>
/// A JSON-serialized list of placed decorations, each with a type, a position and a rotation.
/// </summary>
public class CfgDecoLayout : JsonCfg<CfgDecoLayout>
{
	[JsonProperty(Required = Required.Always)]
	[SerializeField]
	private List<Attr> mDecos = new List<Attr>();

	[JsonIgnore]
	public List<Attr> decoList{get{return mDecos;}}

	public void DecoAdd(DECORATIONS type, Vector3 pos, Vector3 rot)
	{
		// Both vectors pass through Vector3Wrapper, whose constructor rounds each component with
		// Math.RoundTo1Decimal.
		mDecos.Add (new Attr (type, pos, rot));
	}

	public struct Attr
	{
		[JsonProperty(Required = Required.Always)]
		public DECORATIONS mType;
		public Vector3Wrapper mPos;
		public Vector3Wrapper mRot; 

		public Attr(DECORATIONS type, Vector3 pos, Vector3 rot)
		{
			mType = type;
			mPos = new Vector3Wrapper (pos);
			mRot = new Vector3Wrapper (rot);
		}
	}


}
