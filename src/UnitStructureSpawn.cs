using UnityEngine;

/// <summary>
/// The aircraft hangar: for each unit type a container whose children are that type's parked
/// aircraft, one per spawn slot. A slot shows its aircraft while a unit of that type is spawned
/// there; types not yet unlocked by the upgrade progress are not spawned.
/// </summary>
public class UnitStructureSpawn : UnitStructure {

	[SerializeField] [EnumArrayMap(typeof(UNITS))]
	private Transform[]         mSpawnSlots;

	private CfgUpgradeProgress  mUpgradeProg;

	/// <summary>
	/// Shows one more aircraft of the type, when a slot of it is free.
	/// </summary>
	public void UnitSpawnAdd(UNITS unit){
		Transform slots = SlotsGet(unit);
		if(slots == null){return;}

		int lvlUnlock;
		if(mUpgradeProg != null && !CfgUpgradeInfo.IsUnLocked(unit, mUpgradeProg, out lvlUnlock)){return;}

		for(int i = 0; i < slots.childCount; ++i){
			GameObject slot = slots.GetChild(i).gameObject;
			if(!slot.activeSelf){
				slot.SetActive(true);
				return;
			}
		}
	}

	/// <summary>
	/// Hides the last aircraft shown of the type; NONE and empty types are ignored.
	/// </summary>
	public void UnitSpawnRemove(UNITS unit){
		Transform slots = SlotsGet(unit);
		if(slots == null){return;}

		for(int i = slots.childCount - 1; i >= 0; --i){
			GameObject slot = slots.GetChild(i).gameObject;
			if(slot.activeSelf){
				slot.SetActive(false);
				return;
			}
		}
	}

	public int UnitSpawnSlotMax(UNITS unit){
		Transform slots = SlotsGet(unit);
		return slots == null ? 0 : slots.childCount;
	}

	override public object ProcessMsg(RTS_ENTITY_MSG msg, params object[] param){
		object retObj      = base.ProcessMsg(msg, param);
		switch (msg){
		case RTS_ENTITY_MSG.UNIT_UP_PROG_STRUCTURE_SPAWN:
			mUpgradeProg = param[0] as CfgUpgradeProgress;
			break;
		case RTS_ENTITY_MSG.STRUCTURE_SPAWN_UNIT_COUNT_SET:
			// Indexed by UNITS: the number of units of each type deployed.
			UnitSpawnCountSet((int[])param[0]);
			break;
		}
		return retObj;
	}

	private void UnitSpawnCountSet(int[] unitsCount){
		for(int i = 0; i < mSpawnSlots.Length; ++i){
			UNITS unit = (UNITS)i;
			while(UnitSpawnCountGet(unit) > 0){
				UnitSpawnRemove(unit);
			}
			int count = i < unitsCount.Length ? unitsCount[i] : 0;
			for(int j = 0; j < count; ++j){
				UnitSpawnAdd(unit);
			}
		}
	}

	private int UnitSpawnCountGet(UNITS unit){
		Transform slots = SlotsGet(unit);
		int count = 0;
		if(slots == null){return count;}

		for(int i = 0; i < slots.childCount; ++i){
			if(slots.GetChild(i).gameObject.activeSelf){
				++count;
			}
		}
		return count;
	}

	private Transform SlotsGet(UNITS unit){
		int i = (int)unit;
		if(unit == UNITS.NONE || mSpawnSlots == null || i >= mSpawnSlots.Length){
			return null;
		}
		return mSpawnSlots[i];
	}
}
