/*
 * Component that exposes a structure info collection as a public field, so Unity serializes it and
 * shows it in the inspector.
 */
using UnityEngine;

public class CfgStructureInfoSetup : MonoBehaviour 
{
	public CfgStructureInfoCollection	mCfgStructInfo;

	void Awake()
	{
		for ( int i = 0; i < 8; ++i)
		{
		}
	}

}
