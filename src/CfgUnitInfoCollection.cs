/*
 * Maps each UNITS value to its CfgUnitInfo through an array indexed by the enum's integer value,
 * loaded from JSON through JsonCfg.
 */
using UnityEngine;
using Newtonsoft.Json;
using System;

[Serializable]
public class CfgUnitInfoCollection : JsonCfg<CfgUnitInfoCollection> 
{
	[SerializeField]
	[EnumArrayMap(typeof(UNITS))]
	[JsonProperty(Required=Required.Always) ]
	private CfgUnitInfo[] 		mUnitAtts	= new CfgUnitInfo[3];

	public CfgUnitInfoCollection()	{}

	public void UnitInfoSet(UNITS unit, CfgUnitInfo attr)
	{
		mUnitAtts[(int) unit]	= attr;
	}
	
	public CfgUnitInfo UnitInfoGet(UNITS unit)
	{
		// NONE yields a freshly built default info rather than an array element.
		if( unit == UNITS.NONE)
		{
			return CfgUnitInfo.defaultInfo;
		}
		return mUnitAtts[(int) unit];
	}
	
}
