/*
 * Holds armament configurations and per-slot allowed types loaded from JSON. Init must run after
 * loading, before any other call: it turns each slot's allowed ARMAMENT list into a bitmask, then
 * replaces any configured type that its slot does not allow with NONE. RandCfgSet picks one config
 * at random as current. ArmamentGet returns that config and ArmamentEval compares a given choice
 * against it slot by slot, so both need RandCfgSet first.
 */
using Newtonsoft.Json;
using UnityEngine;

public  class CfgArmamentCollection : JsonCfg<CfgArmamentCollection> {
	private class CfgArmament {
		[JsonProperty(PropertyName = "name")]
		private string mName;

		[JsonProperty(PropertyName = "types")]
		private ARMAMENT[] mTypes;

		[JsonIgnore]
		public string name {
			get {
				return mName;
			}
		}

		[JsonIgnore]
		public ARMAMENT[] types {
			get {
				return mTypes;
			}
		}

		public void TypeSet(ARMAMENT[] types) {
			mTypes = types;
		}

		/// <summary>
		/// Matches only when every slot is equal in order; a length mismatch is only logged, not
		/// treated as a mismatch.
		/// </summary>
		public bool TypeEval(ARMAMENT[] types) {
			if(types.Length != mTypes.Length) {
				Debug.LogError("INVALID LIST LENGTH");
			}
			for(int i = 0, len = mTypes.Length; i < len; ++i) {
				if(mTypes[i] != types[i]) {
					return false;
				}
			}
			return true;
		}
	}

	[JsonProperty(PropertyName = "cfgs")]
	private CfgArmament[] mCfgs;
	[JsonProperty(PropertyName = "slots")]
	private ARMAMENT[][] mSlotMasks;

	private CfgArmament mCfgCur;
	private int[] mMasks;	//used for quick eval of bit setting 

	public int[] masks {
		get {
			return mMasks;
		}
	}

	public string cfgCurName {
		get {
			return mCfgCur.name;
		}
	}

	public void Init() {
		mMasks = new int[mSlotMasks.Length];
		for(int i = 0; i < mSlotMasks.Length; ++i) {
			ARMAMENT[] slot = mSlotMasks[i];
			
			for(int j = 0; j < slot.Length; ++j) {
				// Each allowed type sets bit (int)type; e.g. types with values 1 and 3 give mask 2
				// | 8 = 10.
				mMasks[i] |= 1 << (int)slot[j];
			}
		}

		//validate all cfgs
		for(int i = 0; i < mCfgs.Length; ++i) {
			ARMAMENT[] types = mCfgs[i].types;
			for(int j = 0; j < types.Length; ++j) {
				// Slot j of every config is checked against mask j; a type whose bit is missing is
				// cleared to NONE.
				if(!IsSlotValid(j, types[j])) {
					types[j] = ARMAMENT.NONE;
				}
			}
			mCfgs[i].TypeSet(types);
		}
	}

	public void RandCfgSet() {
		int rand = UnityEngine.Random.Range(0, mCfgs.Length);
		mCfgCur = mCfgs[rand];
	}

	public bool ArmamentEval(ARMAMENT[] types) {
		return mCfgCur.TypeEval(types);
	}

	public ARMAMENT[] ArmamentGet() {
		return mCfgCur.types;
	}

	private bool IsSlotValid(int slot, ARMAMENT type) {
		int mask = mMasks[slot];
		int typeBit = 1 << (int)type;
		// True only when the type's bit is in the mask; e.g. mask 10 with type 3 gives bit 8, and
		// 8 & 10 = 8, so it is valid.
		return (typeBit & mask) == typeBit;
	}
}
