/*
 * Process-wide singleton that loads static game configuration from Resources on first access and
 * holds the local and opponent player configs. Instance creates a persistent GameObject on demand
 * and calls Init. Init loads unit, structure, upgrade, quiz and decoration data plus the default
 * defense layout. Deploy-info changes on the local player's config are forwarded through the three
 * public deploy events, while OppInfoSetup rebuilds the opponent config without listeners. Stat
 * queries combine base unit or structure attributes with upgrade progress through CfgUpgradeInfo.
 */
using UnityEngine;
using System;

public class CfgMgrFacade : MonoBehaviour 
{

	private static CfgMgrFacade 	mInstance = null;
	/// <summary>
	/// Set on quit so that Instance returns null during teardown instead of building a new object.
	/// </summary>
	private static bool				mIsShuttingDown;

	// DATA STRUCTURES
	private CfgUpgradeInfo			mCfgUpgradeInfo;
	private string					mCfgJsonDefenseLayoutDefault;

	private	PlayerGameCfg			mMyGameCfg;
	private PlayerGameCfg			mOppGameCfg;

	private CfgUnitInfoCollection	mCfgUnitInfoCollection;
	private CfgStructureInfoCollection		mCfgStructInfoCollection;
	private CfgMcq 					mCfgMcq;
	private CfgDecoInfo				mCfgDecoInfo;

	// LISTENERS
	public event Action<CfgUpgradeInfo.VOC,int> 		mOnUpgradeProgressUpdate	= delegate{};
	public event Action<string> 		mOnDeployInfoAtkUpdate	= delegate{};
	public event Action<string> 		mOnDeployInfoDefUpdate	= delegate{};
	public event Action<string> 		mOnDeployInfoDecoUpdate	= delegate{};

	// GETTERS
	public string cfgJsonDefenseLayoutDefault
	{
		get{
			return mCfgJsonDefenseLayoutDefault;
		}
	}
	public PlayerGameCfg myCfgGame
	{
		get{
			return mMyGameCfg;
		}
	}

	public PlayerGameCfg oppCfgGame
	{
		get{
			return mOppGameCfg;
		}
	}

	/// <summary>
	/// Scan cost and attack cost both scale their defaults by the AIRIX upgrade multiplier and
	/// round up through MultiplierCalc.
	/// </summary>
	public int scanCost{
		get{
			return MyUpgradeStatCurApply(CfgUpgradeInfo.VOC.AIRIX, GameDefs.COST_SCAN_DEFAULT);
		}
	}
	
	public int atkCost{
		get{
			return MyUpgradeStatCurApply(CfgUpgradeInfo.VOC.AIRIX, GameDefs.COST_ATK_DEFAULT);
		}
	}
	
	public CfgMcq cfgMcq{
		get{
			return mCfgMcq;
		}
	}

    /// <summary>
    /// Lazily creates the host GameObject, marks it to survive scene loads and loads all config
    /// data before returning it; later calls return the same component.
    /// </summary>
    public static CfgMgrFacade Instance
    {
        get
        {
	        if (mIsShuttingDown) {
				return null;
			}
	
	        if ( mInstance == null )
	        {
				var go 		= new GameObject ("CfgMgrFacade");
				DontDestroyOnLoad (go);

				mInstance	= go.AddComponent<CfgMgrFacade>();
				mInstance.Init();
	        }
			return mInstance;
        }
    }

    // singleton stuff
	private void OnApplicationQuit()
	{
		mIsShuttingDown	= true;
	}
    
	private void Init()
    { 
		DataDefaultInit();
	}

	/// <summary>
	/// Unsubscribing first stops the previous config from forwarding deploy updates. The new config
	/// is built from the deserialized deploy and upgrade JSON, then subscribed, and rewards are
	/// initialised last.
	/// </summary>
	public void GameInfoInit(string jsonLayout, string jsonLayoutDeco, string jsonDeployAtk, string jsonDeployDef, string jsonDeployDeco, string jsonUpgrade, string jsonRewards)
	{
		MyGameCfgUnInit();	
		mMyGameCfg	= new PlayerGameCfg(jsonLayout, jsonLayoutDeco, CfgDeployInfoAtk.JsonDeserialize(jsonDeployAtk), CfgDeployInfoDef.JsonDeserialize(jsonDeployDef), CfgDeployInfoDeco.JsonDeserialize(jsonDeployDeco), CfgUpgradeProgress.JsonDeserialize(jsonUpgrade));
		MyGameCfgInit ();
		Rewards.Init(jsonRewards);
	}

	/// <summary>
	/// Each path must name an existing TextAsset under Resources, because the result is cast and
	/// read directly. The local config is created empty and subscribed here, while the opponent
	/// config gets no listeners.
	/// </summary>
	public void DataDefaultInit()
	{
		var assetText		= (TextAsset) Resources.Load("Game/CfgUnitInfo");
		mCfgUnitInfoCollection = CfgUnitInfoCollection.JsonDeserialize (assetText.text);

		assetText			= (TextAsset) Resources.Load("Game/CfgStructureInfo");
		mCfgStructInfoCollection = CfgStructureInfoCollection.JsonDeserialize (assetText.text);

		assetText			= (TextAsset) Resources.Load("Game/CfgUpgradeInfo");
		mCfgUpgradeInfo		= CfgUpgradeInfo.JsonDeserialize (assetText.text);	

		var assetLayoutText	= (TextAsset) Resources.Load("Game/DefenseLayouts/LayoutDefault");
		mCfgJsonDefenseLayoutDefault	= assetLayoutText.text;
		
		mOppGameCfg					= new PlayerGameCfg();
		mMyGameCfg					= new PlayerGameCfg();
		MyGameCfgInit();

		assetText			= (TextAsset) Resources.Load("Game/CfgMcq");
		mCfgMcq				= CfgMcq.JsonDeserialize (assetText.text);	

		assetText			= (TextAsset) Resources.Load("Game/CfgDecorations");
		mCfgDecoInfo				= CfgDecoInfo.JsonDeserialize (assetText.text);	

	}

	private void MyGameCfgInit()
	{
		mMyGameCfg.OnDeployInfoAtkUpdate += OnDeployInfoAtkUpdate;		
		mMyGameCfg.OnDeployInfoDefUpdate += OnDeployInfoDefUpdate;		
		mMyGameCfg.OnDeployInfoDecoUpdate += OnDeployInfoDecoUpdate;		
	}

	private void MyGameCfgUnInit()
	{
		if( mMyGameCfg == null)
		{
			return;
		}

		mMyGameCfg.OnDeployInfoAtkUpdate -= OnDeployInfoAtkUpdate;		
		mMyGameCfg.OnDeployInfoDefUpdate -= OnDeployInfoDefUpdate;		
		mMyGameCfg.OnDeployInfoDecoUpdate -= OnDeployInfoDecoUpdate;		
	}

	/// <summary>
	/// A null layout falls back to the default layout text loaded in DataDefaultInit; the new
	/// opponent config replaces the old one and is not wired to the deploy events.
	/// </summary>
	public void OppInfoSetup(string jsonLayout, string jsonLayoutDeco, string jsonDeployInfoAtk, string jsonDeployInfoDef, string jsonDeployDeco, string jsonUpgradeInfo)
	{
		if( jsonLayout == null)
		{
			jsonLayout	= mCfgJsonDefenseLayoutDefault;
		}

		mOppGameCfg		= new PlayerGameCfg(jsonLayout, jsonLayoutDeco, CfgDeployInfoAtk.JsonDeserialize(jsonDeployInfoAtk), CfgDeployInfoDef.JsonDeserialize(jsonDeployInfoDef), CfgDeployInfoDeco.JsonDeserialize(jsonDeployDeco), CfgUpgradeProgress.JsonDeserialize(jsonUpgradeInfo));
	}

	/// <summary>
	/// These three handlers relay each serialized deploy-info string from the local config to the
	/// facade's matching public event.
	/// </summary>
	private void OnDeployInfoAtkUpdate(string jsonInfo)
	{
		mOnDeployInfoAtkUpdate(jsonInfo);
	}

	private void OnDeployInfoDefUpdate(string jsonInfo)
	{
		mOnDeployInfoDefUpdate(jsonInfo);
	}

	private void OnDeployInfoDecoUpdate(string jsonInfo)
	{
		mOnDeployInfoDecoUpdate(jsonInfo);
	}


	//==================================================
	// REFERENCE BUILD INFO
	//==================================================
	public CfgUnitInfo UnitInfoGet(UNITS unit)
	{
		// For UNITS.NONE the collection returns a fresh default info whose attributes are all
		// zero.
		return mCfgUnitInfoCollection.UnitInfoGet (unit);
	}
	
	public CfgUnitInfo.Attr UnitInfoAttrGet(UNITS unit)
	{
		return mCfgUnitInfoCollection.UnitInfoGet (unit).attribute;
	}
	public CfgUnitInfo StructureInfoGet(STRUCTURES structure)
	{
		return mCfgStructInfoCollection.InfoGet(structure);
	}
	
	public CfgUnitInfo.Attr StructureInfoAttrGet(STRUCTURES structure)
	{
		return mCfgStructInfoCollection.InfoGet(structure).attribute;
	}

	/// <summary>
	/// Takes the base attributes from the unit table, then lets CfgUpgradeInfo derive the upgraded
	/// values from prog.
	/// </summary>
	public CfgUnitInfo.Attr UnitInfoAttrGet(UNITS unit, CfgUpgradeProgress prog)
	{
		var attrBase	= UnitInfoAttrGet(unit);
		return mCfgUpgradeInfo.UnitInfoAttrGet(attrBase, prog);
	}

	public CfgUnitInfo.Attr StructureInfoAttrGet(STRUCTURES structure, CfgUpgradeProgress prog)
	{
		var attrBase	= StructureInfoAttrGet(structure);
		// The flag from IsGBAD tells the upgrade calculation whether the structure is one of the
		// three GBAD types.
		return mCfgUpgradeInfo.StructureInfoAttrGet(attrBase, prog, IsGBAD(structure));
	}

	/// <summary>
	/// The My variants pass the local player's current upgrade progress.
	/// </summary>
	public CfgUnitInfo.Attr MyUnitInfoAttrGet(UNITS unit)
	{
		return UnitInfoAttrGet(unit, mMyGameCfg.cfgUpgradeProgress);
	}
	public CfgUnitInfo.Attr MyStructureInfoAttrGet(STRUCTURES structure)
	{
		return StructureInfoAttrGet (structure, mMyGameCfg.cfgUpgradeProgress);
	}

	public bool MyUnitUnlocked(UNITS unit, out int unlockLvl)
	{
		return CfgUpgradeInfo.IsUnLocked (unit, mMyGameCfg.cfgUpgradeProgress, out unlockLvl);
	}

	public bool MyStructureUnlocked(STRUCTURES structure, out int unlockLvl)
	{
		return CfgUpgradeInfo.IsUnLocked (structure, mMyGameCfg.cfgUpgradeProgress, out unlockLvl);
	}

	//==================================================
	// MY PLAYER INFO BUILD INFO
	//==================================================
	public void MyUpgradeProgressReset()
	{
		// Replaces progress with the default and notifies listeners as PILOT at level 1.
		mMyGameCfg.cfgUpgradeProgress	= CfgUpgradeProgress.defaultProgress;
		mOnUpgradeProgressUpdate(CfgUpgradeInfo.VOC.PILOT ,1);
	}


	//==================================================
	// UPGRADE INFO
	public void MyUpgradeProgressUpdate(CfgUpgradeInfo.VOC voc, int lvl)
	{
		// Clamps the level to 0 through the vocation's max before storing it. For example, with a
		// max of 5, a request for 7 stores and reports 5, and -1 becomes 0.
		lvl 	= 	Mathf.Clamp (lvl,0, UpgradeInfoStatMaxGet(voc));
		mMyGameCfg.cfgUpgradeProgress.UpgradeLvlCurSet(voc, lvl);
		mOnUpgradeProgressUpdate(voc, lvl);
	}

	public CfgUpgradeInfo.StatLvlInfo.Attr MyUpgradeStatCurGet(CfgUpgradeInfo.VOC voc)
	{
		return mCfgUpgradeInfo.StatInfoGet(voc, mMyGameCfg.cfgUpgradeProgress.UpgradeLvlCurGet(voc));
	}	
	public int MyUpgradeStatCurApply(CfgUpgradeInfo.VOC voc, int baseStat)
	{
		// Looks up the stat entry for the vocation's current level and scales baseStat by its
		// multiplier.
		var statInfo	= mCfgUpgradeInfo.StatInfoGet(voc, mMyGameCfg.cfgUpgradeProgress.UpgradeLvlCurGet(voc));
		return MultiplierCalc(baseStat, statInfo.multiplier);
	}
	/// <summary>
	/// Works like MyUpgradeStatCurApply, but reads the level from the given progress instead of the
	/// local player's.
	/// </summary>
	public int UpgradeStatCurApply(CfgUpgradeInfo.VOC voc, int baseStat, CfgUpgradeProgress upgradeProg)
	{
		var statInfo	= mCfgUpgradeInfo.StatInfoGet(voc, upgradeProg.UpgradeLvlCurGet(voc));
		return MultiplierCalc(baseStat, statInfo.multiplier);
	}
	
	//==================================================
	// UPGRADE INFO
	public CfgUpgradeInfo.STAT UpgradeInfoStatGet(CfgUpgradeInfo.VOC voc)
	{
		return mCfgUpgradeInfo.VocToStatGet(voc);
	}
	public int UpgradeInfoStatMaxGet(CfgUpgradeInfo.VOC voc)
	{
		return mCfgUpgradeInfo.StatsMaxLvlGet(voc);
	}

	public bool IsUpgradeMaxed(CfgUpgradeInfo.VOC voc, int lvl, out int maxLvl)
	{
		return mCfgUpgradeInfo.IsUpgradeMaxed(voc, lvl, out maxLvl);
	}

	public CfgUpgradeInfo.HeadingDescription UpgradeInfoHeadingDescriptionGet(CfgUpgradeInfo.VOC voc)
	{
		return mCfgUpgradeInfo.HeadingDescriptionGet(voc);
	}
	
	public CfgUpgradeInfo.StatLvlInfo.Attr UpgradeInfoStatGet(CfgUpgradeInfo.VOC voc, int lvl)
	{
		return mCfgUpgradeInfo.StatInfoGet(voc,lvl);
	}
	
	//==================================================
	// MISC INFO
	private bool IsGBAD(STRUCTURES structure)
	{
		switch (structure) {
		case STRUCTURES.GBAD_IHAWK:
		case STRUCTURES.GBAD_IGLA:
		case STRUCTURES.GBAD_SPYDER:
			return true;
		default:
			return false;
		}
	}
	
	//==================================================
	// UTILITY FUNCTIONS
	public static int MultiplierCalc(int baseStat, float mult)
	{
		decimal total	= (decimal) baseStat * (decimal)mult;
		return decimal.ToInt32( Math.Ceiling(total));
	}
	
	/// <summary>
	/// Reads from the decoration table loaded in DataDefaultInit.
	/// </summary>
	public CfgDecoInfo.Attr DecoInfoGet(DECORATIONS type)
	{
		return mCfgDecoInfo.AttrGet(type);
	}
	
}
