using UnityEngine;


/// <summary>
/// Exercises CfgDeployInfoDeco by filling two decoration types to their cap and serializing. It
/// then loads a JSON string with a one-entry count array and prints two counts.
/// </summary>
public class SceneDecoCfgTest : MonoBehaviour
{
	// Use this for initialization
	void Awake()
	{
		CfgDeployInfoDeco cfg = new CfgDeployInfoDeco ();
		cfg.CountAdd (DECORATIONS.CAMP);
		cfg.CountAdd (DECORATIONS.CAMP);

		cfg.CountAdd (DECORATIONS.CRANE);
		cfg.CountAdd (DECORATIONS.CRANE);

		cfg.JsonSerialize (Newtonsoft.Json.Formatting.None);

		DeserializeTest ();
	}

	void DeserializeTest()
	{
		print ("DFESERIALIZE");
		// The one-entry array is padded on load, so only the decoration at index 0 gets the 2 and
		// the rest read 0.
		string s = "{ \"mDeployCount\":[2] }";

		CfgDeployInfoDeco cfg =	CfgDeployInfoDeco.JsonDeserialize (s);

		int value = cfg.CountGet (DECORATIONS.CAMP);
		print ("DECO CAMP:" + value);

		value = cfg.CountGet (DECORATIONS.CRANE);
		print ("DECO CAONT:" + value);

		cfg.CountAdd (DECORATIONS.CRANE);
	}

}
