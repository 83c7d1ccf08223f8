/*
 * Holds the defensive deployment layout as two parallel per-slot arrays: one holds a collection
 * index, with -1 for an empty slot, and the other holds a structure type. Each public setter
 * writes the arrays and then calls NotifyUpdate, which raises mOnUpdate with the whole object
 * serialized as compact JSON.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;

public class CfgDeployInfoDef : JsonCfg<CfgDeployInfoDef> 
{
	/// <summary>
	/// Required.Always makes JSON reading fail if either array is absent; the initializers size
	/// both arrays to the slot count.
	/// </summary>
	[JsonProperty(Required=Required.Always)        ]			private STRUCTURES[]		mDeployInfoType	= new STRUCTURES[GameDefs.DEPLOY_SLOT_MAX];
	[JsonProperty(Required=Required.Always)        ]			private int[]				mDeployInfoMap	= new int[GameDefs.DEPLOY_SLOT_MAX];

	/// <summary>
	/// Starting with an empty delegate lets NotifyUpdate invoke the event even when nothing has
	/// subscribed.
	/// </summary>
	public event Action<string> mOnUpdate	= delegate{};
	
	[JsonIgnore]
	public int[] deployInfoMaps{
		get{
			return mDeployInfoMap;
		}
	}
	[JsonIgnore]
	public STRUCTURES[] deployTypes{
		get{
			return mDeployInfoType;
		}
	}
		
	[JsonIgnore]
	public static CfgDeployInfoDef defaultInfo{
		get{
			// Each read builds a new instance, so callers never share one default.
			var infoDefDefault 	= new CfgDeployInfoDef();
			return infoDefDefault;
		}
	}

	public CfgDeployInfoDef () 
	{
		for( int i = 0; i < GameDefs.DEPLOY_SLOT_MAX; ++i)
		{
			mDeployInfoMap[i] 	= -1;
			mDeployInfoType[i] 	= STRUCTURES.NONE;
		}
	}

	public int MapGet(int slotIdx)
	{
		return mDeployInfoMap[slotIdx];
	}
	/// <summary>
	/// Returns -1 where the slot is empty.
	/// </summary>
	public int[] MapGet()
	{
		return mDeployInfoMap;
	}
	
	public STRUCTURES TypeGet(int slotIdx)
	{
		return mDeployInfoType[slotIdx];
	}

	/// <summary>
	/// Clears every slot's collection index to -1 but keeps its structure type; passing false
	/// inside the loop and notifying once afterwards sends one event instead of one per slot.
	/// </summary>
	public void SlotInfoReset()
	{
		for( int i = 0; i < GameDefs.DEPLOY_SLOT_MAX; ++i)
		{
			STRUCTURES unit= mDeployInfoType[i];
			SlotInfoSet(i, -1,unit , false);
		}
		NotifyUpdate();
	}
	public void SlotInfoSet(int slotIdx, int collectionIdx, STRUCTURES type, bool notify=true)
	{
		mDeployInfoMap[slotIdx]	= collectionIdx;
		mDeployInfoType[slotIdx]= type;
		
		if(notify)
		{
			NotifyUpdate();
		}
	}
	
	/// <summary>
	/// Stores the caller's array reference rather than copying its values.
	/// </summary>
	public void MapSet(int[] deployMaps)
	{
		mDeployInfoMap = deployMaps;
		NotifyUpdate();
	}


	public void TypeSet(STRUCTURES type, int slotIdx)
	{
		mDeployInfoType[slotIdx] = type;
		NotifyUpdate();
	}

	private void NotifyUpdate()
	{
		mOnUpdate(JsonSerialize(Formatting.None));
	}
		
		
}
