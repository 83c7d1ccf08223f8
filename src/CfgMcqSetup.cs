/*
 * Component that exposes a quiz config as a public field, so Unity serializes it and shows it in
 * the inspector.
 */
using UnityEngine;

public class CfgMcqSetup : MonoBehaviour {


	public CfgMcq	mCfgMcq;


}
