using UnityEngine;
using Newtonsoft.Json;
using Activate.Unity.Util;

/// <summary>
/// Holds a CfgDecoInfo reference set in the inspector.
/// </summary>
public class CfgDecoInfoSetup : MonoBehaviour {

	public CfgDecoInfo mCfg;
	
}
