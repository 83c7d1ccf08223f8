/*
 * Holds one CfgUnitInfo per STRUCTURES value in an array indexed by the enum's integer value, with
 * its own JSON read and write helpers.
 */
using UnityEngine;
using Newtonsoft.Json;
using System;

[Serializable]
public class CfgStructureInfoCollection 
{
	[SerializeField]
	[JsonProperty(Required=Required.Always) ]
	[EnumArrayMap(typeof(STRUCTURES))]
	private	CfgUnitInfo[]	mInfos		= new CfgUnitInfo[8];

	public CfgStructureInfoCollection()
	{}

	public void InfosSet(CfgUnitInfo[] infos)
	{
		mInfos	= infos;
	}
	
	/// <summary>
	/// The cast enum value must be a valid index; the default array has eight entries.
	/// </summary>
	public CfgUnitInfo InfoGet(STRUCTURES unit)
	{
		return mInfos [(int)unit];
	}	

	/// <summary>
	/// On a serialization error it logs a warning and returns an empty string.
	/// </summary>
	public	string JsonSerialize()
	{		 
		string json		= string.Empty;
		try
		{
			var settings	= new JsonSerializerSettings();
			settings.ObjectCreationHandling = ObjectCreationHandling.Replace;
			json	= JsonConvert.SerializeObject(this, Formatting.Indented, settings);
		}
		catch(JsonSerializationException e)
		{
			Debug.LogWarning( e.Message);
		}
			
		return json;
	}
	
	/// <summary>
	/// Unknown JSON members count as errors and mInfos is required, so bad input throws. Any
	/// exception is logged and null is returned.
	/// </summary>
	public	static CfgStructureInfoCollection	JsonDeserialize(string json)
	{
		CfgStructureInfoCollection ret	= null;
		try
		{
			var settings	= new JsonSerializerSettings();
			settings.MissingMemberHandling	= MissingMemberHandling.Error;
			ret	= JsonConvert.DeserializeObject<CfgStructureInfoCollection>(json, settings);
		}
		catch(Exception e)
		{
			Debug.LogError( e.Message);
			
		}
		return ret;
		
	}
	
}
