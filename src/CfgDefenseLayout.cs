using UnityEngine;
using Newtonsoft.Json;
using System.Collections.Generic;


/// <summary>
/// A JSON-serialized list of placed structures, each with a type, a position and a rotation. It is
/// built the same way as the decoration layout.
/// </summary>
public class CfgDefenseLayout : JsonCfg<CfgDefenseLayout>
{
	[JsonProperty(Required = Required.Always)]
	[SerializeField]
	private List<AttrStructure> mStructs = new List<AttrStructure>();

	[JsonIgnore]
	public List<AttrStructure> structureList{get{return mStructs;}}

	public void StructureAdd(STRUCTURES type, Vector3 pos, Vector3 rot)
	{
		// The position and rotation are stored through Vector3Wrapper, which rounds each
		// component.
		mStructs.Add (new AttrStructure (type, pos, rot));
	}

	public struct AttrStructure
	{
		[JsonProperty(Required = Required.Always)]
		public STRUCTURES mType;
		public Vector3Wrapper mPos;
		public Vector3Wrapper mRot;

		public AttrStructure(STRUCTURES type, Vector3 pos, Vector3 rot)
		{
			mType = type;
			mPos = new Vector3Wrapper (pos);
			mRot = new Vector3Wrapper (rot);
		}
	}
}
