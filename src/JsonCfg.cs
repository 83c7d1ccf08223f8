/*
 * Generic base that gives config classes JSON serialization. Deserialization treats unknown
 * members as errors. On any exception it logs a warning and returns mOnExceptionHandle's result if
 * a handler is set, otherwise default(T), which is null for classes.
 */
using UnityEngine;
using Newtonsoft.Json;

public abstract class JsonCfg<T> where T : new()
{
	[JsonIgnore]
	protected static System.Func<T> mOnExceptionHandle;

    protected JsonCfg()
    {
    }

	public string JsonSerialize(Formatting format = Formatting.None)
	{
		string retJson = JsonConvert.SerializeObject(this, format);
		// Logs the full JSON on every call.
		MonoBehaviour.print(this + " JSON CFG:" + retJson);
		return retJson;
	}

	public static T JsonDeserialize(string json)
	{
		T retCfg = default(T);

		try
		{
			JsonSerializerSettings serializeSettings = new JsonSerializerSettings(); 
			serializeSettings.MissingMemberHandling = MissingMemberHandling.Error; 
			retCfg = JsonConvert.DeserializeObject<T>(json, serializeSettings);
		}
		catch (System.Exception ex)
		{
			Debug.LogWarning("<color='red'>" + typeof(T) + "Json Error:" + ex.Message + "</color>");
			if(mOnExceptionHandle != null)
			{
				retCfg = mOnExceptionHandle();
			}
		}

		return retCfg;
	}
}
