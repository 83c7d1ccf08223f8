using UnityEngine;

using Newtonsoft.Json;


using Activate.Unity.Util;

/// <summary>
/// A debug scene that draws two OnGUI buttons wired to the save and load helpers. It also has a
/// helper that serializes the default upgrade progress and prints its size before and after
/// compression.
/// </summary>
public class SceneUnitAttrTest : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{

	}

	void OnGUI()
	{
		if(GUI.Button(new Rect(0, 0, 100, 50), "SaveCFG"))
		{
			JsonTestCftUnitAttr();
		}

		if(GUI.Button(new Rect(0, 60, 100, 50), "LoadCFG"))
		{
			JsonUnitInfoLoad();
		}
	}

	void JsonUnitInfoLoad()
	{
	}

	void JsonStructureInfoLoad()
	{
	}

	void JsonTestMissionLoad()
	{
	}

	void JsonTestMission()
	{
	}

	void JsonTestCftUnitAttr()
	{
	}


	void JsonTestUpgradeLoad()
	{
	}

	void JsonTestUpgrade()
	{
		CfgUpgradeProgress src = CfgUpgradeProgress.defaultProgress;

		string json = src.JsonSerialize (Formatting.None);
		Debug.Log (json);

		CompressInfoGet (json);

	}

	void CompressInfoGet(string json)
	{
		// ASCII encoding turns any non-ASCII character into a question mark, so the byte count
		// equals the string length.
		Sfs2X.Util.ByteArray byteArray = new Sfs2X.Util.ByteArray(System.Text.Encoding.ASCII.GetBytes(json));

		print ("DATA SZ:" + byteArray.Length);
		// Compresses in place with the Sfs2X ByteArray, so the second print shows the compressed
		// length.
		byteArray.Compress ();

		print ("COMP SZ:" + byteArray.Length);

	}
}
