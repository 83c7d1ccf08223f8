/*
 * Bundles one player's config: defense and deco layout JSON, upgrade progress, and attack, defense
 * and deco deploy info. Both constructors run DefaultCfgInit first. The full constructor then
 * overrides only the arguments that are not null, so null arguments keep their defaults. The three
 * events forward subscriptions to mOnUpdate on the deploy objects held at the time of subscribing.
 */
using UnityEngine;

public class PlayerGameCfg
{
	string mCfgJsonDefenseLayout;
	/// <summary>
	/// DefaultCfgInit never sets this field, so it stays null unless the full constructor or the
	/// setter provides it.
	/// </summary>
	string mCfgJsonDecoLayout;

	CfgUpgradeProgress mCfgUpgradeProg;

	CfgDeployInfoAtk mCfgDeployAtk;
	CfgDeployInfoDef mCfgDeployDef;
	CfgDeployInfoDeco mCfgDeployDeco;

	public PlayerGameCfg()
	{
		DefaultCfgInit();
	}

	public PlayerGameCfg(string jsonDefenseLayout, string jsonDecoLayout, CfgDeployInfoAtk deployInfoAtk, 
						 CfgDeployInfoDef deployInfoDef, CfgDeployInfoDeco deployInfoDeco, CfgUpgradeProgress upgradeProgress)
	{
		// Defaults must be set first so the null checks below can fall back on them.
		DefaultCfgInit();

		if(jsonDefenseLayout != null)
		{
			mCfgJsonDefenseLayout = jsonDefenseLayout;
		}
		if(jsonDecoLayout != null)
		{
			mCfgJsonDecoLayout = jsonDecoLayout;
		}

		if(upgradeProgress != null)
		{
			mCfgUpgradeProg = upgradeProgress;
		}

		if(deployInfoAtk != null)
		{
			mCfgDeployAtk = deployInfoAtk;
		}
		if(deployInfoDef != null)
		{
			mCfgDeployDef = deployInfoDef;
		}
		if(deployInfoDeco != null)
		{
			mCfgDeployDeco = deployInfoDeco;
		}
	}

	/// <summary>
	/// Adds and removes act on the deploy object currently held; these objects are only assigned by
	/// the constructors.
	/// </summary>
	public event System.Action<string> OnDeployInfoDefUpdate
	{
		add {
			mCfgDeployDef.mOnUpdate += value;
		}
		remove {
			mCfgDeployDef.mOnUpdate -= value;
		}
	}

	public event System.Action<string> OnDeployInfoAtkUpdate
	{
		add {
			mCfgDeployAtk.mOnUpdate += value;
		}
		remove {
			mCfgDeployAtk.mOnUpdate -= value;
		}
	}
	public event System.Action<string> OnDeployInfoDecoUpdate
	{
		add {
			mCfgDeployDeco.mOnUpdate += value;
		}
		remove {
			mCfgDeployDeco.mOnUpdate -= value;
		}
	}

	public string cfgJsonDefenseLayout
	{
		get { return mCfgJsonDefenseLayout; }
		// Unlike the constructor, the setter stores null as given.
		set { mCfgJsonDefenseLayout = value; }
	}

	public string cfgJsonDecoLayout
	{
		get { return mCfgJsonDecoLayout; }
		set { mCfgJsonDecoLayout = value; }
	}

	public CfgUpgradeProgress cfgUpgradeProgress
	{
		get { return mCfgUpgradeProg; }
		set { mCfgUpgradeProg = value; }
	}

	public CfgDeployInfoAtk cfgDeployInfoAtk
	{
		get { return mCfgDeployAtk; }
	}
	public CfgDeployInfoDef cfgDeployInfoDef
	{
		get { return mCfgDeployDef; }
	}
	public CfgDeployInfoDeco cfgDeployInfoDeco
	{
		get { return mCfgDeployDeco; }
	}

	void DefaultCfgInit()
	{
		// Takes a fresh progress object, with every level at 1, from
		// CfgUpgradeProgress.defaultProgress.
		mCfgUpgradeProg = CfgUpgradeProgress.defaultProgress;
		// Resources.Load returns null when nothing is at this path, so the following .text needs
		// this TextAsset to exist.
		TextAsset defaultDefLayoutAsset = (TextAsset)Resources.Load("Game/DefenseLayouts/LayoutDefault");		
		mCfgJsonDefenseLayout = defaultDefLayoutAsset.text;
		mCfgDeployAtk = CfgDeployInfoAtk.defaultInfo;
		mCfgDeployDef = CfgDeployInfoDef.defaultInfo;
		mCfgDeployDeco = CfgDeployInfoDeco.defaultInfo;
	}

}
