/*
 * Runs an attack match against an opponent's defense layout. OnInit finds the child contexts,
 * hands the attack, defense, click-deploy and camera contexts to ContextsSet, and subscribes to
 * the unit manager's destruction events. Setup must run before a match: it zeroes the counters,
 * loads the opponent's layouts, then counts attacker slots and defending structures. Deployments
 * arrive as ON_UNIT_DEPLOYED messages through ProcessMsg, and destructions arrive through the
 * facade events. Both update the shared counters that feed damagePercentage and isVictory, and
 * both are passed on through this class's own events.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class RtsGameAttack : RtsGameContextMain
{
	public event Action<int> mOnUnitDeployed;

	public event Action mOnUnitDestroyedAny;

	public event Action<UnitBase> mOnUnitDestroyedDef;

	public event Action<UnitStructure> mOnStructureDestroyedDef;

	RtsGameContextMultiplayerAtk mAtk;

	RtsGameContextMultiplayerDef mDef;

	RtsGameContextUnitDeployClick mDeployClick;

	RtsGameContextCamera mGameCam;

	RtsGameContextCfgDefLoadSave mLayoutLoadSave;

	RtsGameContextCfgDecoLoadSave mLayoutDecoLoadSave;

	/// <summary>
	/// Unit type held in each attacker slot, indexed by slot. Setup replaces this array with the
	/// one passed in.
	/// </summary>
	UNITS[] mUnitSlots = new UNITS[GameDefs.DEPLOY_SLOT_MAX];

	/// <summary>
	/// Either a real slot index or the DEPLOY_SLOT_DEPLOYED marker, which means no slot's unit type
	/// is active.
	/// </summary>
	int mCurSlotIdx = GameDefs.DEPLOY_SLOT_NOT_SELECTED;

	public int curSelectedSlotIdx
	{
		get{ return mCurSlotIdx; }
		// NOT_SELECTED is refused with a red notice and leaves the index and unit types unchanged.
		// DEPLOYED sets both contexts to UNITS.NONE. Any other value indexes mUnitSlots, so it
		// must lie within that array.
		set
		{
			if(value == GameDefs.DEPLOY_SLOT_NOT_SELECTED)
			{
				Notifier.Instance.Show(StringDefs.StrGet(STR_DEF.MSG_SELECT_SLOT), Color.red);
				return;
			}

			mCurSlotIdx = value;

			UNITS curUnitType = UNITS.NONE;

			if(mCurSlotIdx != GameDefs.DEPLOY_SLOT_DEPLOYED)
			{
				curUnitType = mUnitSlots[mCurSlotIdx];
			}

			// The attack context and the click-deploy context always receive the same type.
			mAtk.curSelectedUnitType = curUnitType;

			mDeployClick.curSelectedUnitType = curUnitType;
		}
	}

	/// <summary>
	/// Filled per slot by OnUnitDeployed. The UnitEventSub methods read from it, so callers must
	/// subscribe only for a slot that already has a deployed unit.
	/// </summary>
	UnitBase[] mUnitsDeployed = new UnitBase[GameDefs.DEPLOY_SLOT_MAX];

	int mAtkTotalUnit, mAtkTotalDeployed, mAtkTotalCasualty;
	int mDefTotalUnit, mDefTotalCasualty;

	/// <summary>
	/// Indexed by (int)unitType, so unit type values used here must fall in 0..2.
	/// </summary>
	int[] mUnitTypeDeployed = new int[3];
	public int[] unitTypeDeployed
	{
		get{ return mUnitTypeDeployed; }
	}
	int[] mUnitTypeCasualty = new int[3];
	public int[] unitTypeCasualty
	{
		get{ return mUnitTypeCasualty; }
	}

	/// <summary>
	/// For example, 5 filled slots with 2 offense casualties gives 3.
	/// </summary>
	public int atkUnitRemaining
	{
		get{ return mAtkTotalUnit - mAtkTotalCasualty; }
	}
	public int defUnitRemaining
	{
		get{ return mDefTotalUnit - mDefTotalCasualty; }
	}

	public int atkUnitDeployed
	{
		get{ return mAtkTotalDeployed; }
	}

	/// <summary>
	/// Destroyed tagged structures divided by counted tagged structures. For example, 3 of 12 gives
	/// 0.25, and isVictory needs the ratio to reach 1.
	/// </summary>
	public float damagePercentage
	{
		get
		{
			return (float) mDefTotalCasualty / (float) mDefTotalUnit;
		}
	}

	public bool isVictory
	{
		get
		{
			return damagePercentage >= 1.0f;
		}
	}

	public RtsGameContextCamera gameCam
	{
		get{ return mGameCam; }
	}

	/// <summary>
	/// The load/save contexts are looked up but not passed to ContextsSet.
	/// </summary>
	protected override void OnInit()
	{
		mGameCam = GetComponentInChildren<RtsGameContextCamera>();
		mAtk = GetComponentInChildren<RtsGameContextMultiplayerAtk>();
		mDef = GetComponentInChildren<RtsGameContextMultiplayerDef>();
		mDeployClick = GetComponentInChildren<RtsGameContextUnitDeployClick>();
		mGameCam = GetComponentInChildren<RtsGameContextCamera>();
		mLayoutLoadSave = GetComponentInChildren<RtsGameContextCfgDefLoadSave>();
		mLayoutDecoLoadSave = GetComponentInChildren<RtsGameContextCfgDecoLoadSave>();

		ContextsSet(new RtsGameContext[]{ mAtk, mDef, mDeployClick, mGameCam });

		mUnitMgrFacade.OnUnitDestroyed += OnUnitDestroyed;
		mUnitMgrFacade.OnStructureHpDepleted += OnStructureDestroyed;

		if(mLayoutLoadSave != null)
		mLayoutLoadSave.mOnAnomalyFound += OnLayoutAnamolyFound;
	}

	/// <summary>
	/// The deploy bookkeeping runs before the base class sees the message.
	/// </summary>
	public override object ProcessMsg (MSG msg, params object[] param)
	{
		switch(msg)
		{
		case MSG.ON_UNIT_DEPLOYED:
			OnUnitDeployed((UnitBase) param[0]);
			break;
		}

		return base.ProcessMsg (msg, param);
	}

	public void UnitEventSubHpUpd(int slotIdx, Action<float, int> cb)
	{
		mUnitsDeployed[slotIdx].mOnHitPtsUpdate += cb;
	}

	public void UnitEventSubDestroyed(int slotIdx, Action cb)
	{
		mUnitsDeployed[slotIdx].mOnDestroyPost += cb;
	}

	/// <summary>
	/// The opponent layout loads only when its JSON is non-null. Counting comes after both loads,
	/// so structures created by the layout are included in the defense total.
	/// </summary>
	public void Setup(UNITS[] atkerUnitSlots, string oppJsonLayout, string jsonDeco, CfgUpgradeProgress oppUpgradeProg, CfgDeployInfoAtk oppAtkInfo, CfgDeployInfoDef oppDefInfo, CfgDeployInfoDeco deployInfoDeco)
	{
		mAtkTotalUnit = 0;
		mAtkTotalDeployed = 0;
		mAtkTotalCasualty = 0;
		mDefTotalUnit = 0;
		mDefTotalCasualty = 0;

		mUnitSlots = atkerUnitSlots;

		if(oppJsonLayout != null)
		mLayoutLoadSave.LayoutLoad(oppJsonLayout, oppUpgradeProg, oppAtkInfo, oppDefInfo);

		mLayoutDecoLoadSave.LayoutLoad(jsonDeco, deployInfoDeco);

		AtkCountSetup();
		DefCountSetup();
	}
	
	/// <summary>
	/// The unit is stored at the currently selected slot. Afterwards the selection moves to
	/// DEPLOYED, which sets the unit type in both contexts to NONE.
	/// </summary>
	void OnUnitDeployed(UnitBase unit)
	{
		mUnitsDeployed[mCurSlotIdx] = unit;

		mAtkTotalDeployed++;

		mUnitTypeDeployed[(int)unit.unitType]++;

		if(mOnUnitDeployed != null)
		mOnUnitDeployed (mCurSlotIdx);

		curSelectedSlotIdx = GameDefs.DEPLOY_SLOT_DEPLOYED;
	}

	/// <summary>
	/// Adds to the existing total rather than resetting it, which is why Setup zeroes it first.
	/// </summary>
	public void AtkCountSetup()
	{
		for(int i = 0; i < mUnitSlots.Length; i++)
		{
			if(mUnitSlots[i] != UNITS.NONE)
			{
				mAtkTotalUnit++;
			}
		}
		
		print("ATK TOTALE:" + mAtkTotalUnit);
	}

	/// <summary>
	/// Only structures tagged "UNIT_STRUCTURE" are counted, so other structures never affect
	/// damagePercentage.
	/// </summary>
	public void DefCountSetup()
	{
		List<UnitStructure> curDefenseStructures = mUnitMgrFacade.structuresAll;
		
		for(int i = 0; i < curDefenseStructures.Count; i++)
		{
			if(curDefenseStructures[i].gameObject.tag == "UNIT_STRUCTURE")
			{
				mDefTotalUnit++;
			}
		}
		
		print("DEF TOTALE:" + mDefTotalUnit);
	}

	/// <summary>
	/// Only tagged structures count as casualties, but both events fire for every destroyed
	/// structure.
	/// </summary>
	void OnStructureDestroyed(UnitStructure curStruct)
	{
		if(curStruct.gameObject.tag == "UNIT_STRUCTURE")
		{
			mDefTotalCasualty++;
		}

		if(mOnUnitDestroyedAny != null)
		mOnUnitDestroyedAny ();

		if(mOnStructureDestroyedDef != null)
		mOnStructureDestroyedDef (curStruct);
	}

	/// <summary>
	/// Offense deaths update the casualty totals and the per-type counts. Defense deaths raise
	/// mOnUnitDestroyedDef. Units of either faction raise mOnUnitDestroyedAny.
	/// </summary>
	void OnUnitDestroyed(UnitBase curUnit)
	{
		if(curUnit.faction == FACTION.OFFENSE)
		{
			mAtkTotalCasualty++;

			mUnitTypeCasualty[(int)curUnit.unitType]++;
		}
		else if(curUnit.faction == FACTION.DEFENSE)
		{
			if(mOnUnitDestroyedDef != null)
			mOnUnitDestroyedDef (curUnit);
		}

		if(mOnUnitDestroyedAny != null)
		mOnUnitDestroyedAny ();
	}

	/// <summary>
	/// Structures that the layout loader reports as anomalies are destroyed outright.
	/// </summary>
	void OnLayoutAnamolyFound (UnitStructure[] structAnomalies)
	{
		for(int i = 0; i < structAnomalies.Length; i++)
		{
			structAnomalies[i].RTSObjDestroy ();
		}
	}
}
