using UnityEngine;
using Vectorial.Unity.Core;
using Newtonsoft.Json;
using Vectorial.Unity.Util;
using Activate.Unity.Util;
using Activate.Unity.Util.Model; 

public class CfgDecoInfoSetup : MonoBehaviour {

	/// <summary>
	/// Exposes a decoration config for editing on a scene object.
	/// </summary>
	public CfgDecoInfo mCfg;
	
}
