/*
 * Component that exposes a unit info collection as a public field, so Unity serializes it and
 * shows it in the inspector.
 */
using UnityEngine;

public class CfgUnitInfoSetup : MonoBehaviour 
{
	public CfgUnitInfoCollection	mCfgUnitInfo;
	void Awake()
	{
	}
}
