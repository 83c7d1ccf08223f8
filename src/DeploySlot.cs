using UnityEngine;
using System;

//handle unit slot in preview window that allow you to see selected structures and manipulate by
//deploy unit types: structure, unit, deco
// many people may utilize this to setup what units are deployed for them from a list to fill in deploymen slots
public abstract class DeploySlot<T> where T : class{
	public event Action<int> mOnSlotAdd;
	public event Action<int> mOnSlotRemove;
	protected T[] mDeploySlots;
	
	public DeploySlot(int maxSlot) {
		// All slots start as null, meaning empty.
		mDeploySlots = new T[maxSlot];
	}
	
	protected abstract T[] CollectionGet();
	
	public void SlotAssign(int slotIdx, T item) {
		// There is no bounds check; an index outside 0..maxSlot-1 throws IndexOutOfRangeException.
		mDeploySlots[slotIdx] = item;
		if(mOnSlotAdd != null) {
			mOnSlotAdd(slotIdx);
		}
	}
	
	//false if not found
	public bool SlotAssign(int slotIdx, int collectionIdx) {
		T item = StructureFromCollectionGet(collectionIdx);
		if(item != null) {
			SlotAssign(slotIdx, item);
			return true;
		}
		return false;
	}
	
	public void SlotRemove(int slotIdx) {
		// -1, as returned by SlotGet for "not found", is tolerated and does nothing.
		if(slotIdx == -1) return;
		
		mDeploySlots[slotIdx] = null;
		if(mOnSlotRemove != null) {
			mOnSlotRemove(slotIdx);
		}
	}
	
	//returns -1 of structure is not set in the slot
	public int SlotGet(T selectedItem) {
		// Matches by reference and returns the first match, so passing null finds the first empty
		// slot.
		for(int cnt = 0; cnt < mDeploySlots.Length; ++cnt) {
			if(mDeploySlots[cnt] == selectedItem) {
				return cnt;
			}
		}
		
		return -1;
	}
	
	/// <summary>
	/// For example, slots [B, null, A] with collection [A, B] give [1, -1, 0]. An empty slot stays
	/// -1 unless the collection itself holds a null.
	/// </summary>
	public int[] SlotToCollectionMapGet() {
		int[] slotCollMap = new int[mDeploySlots.Length];
		T[] collections = CollectionGet();
		
		for(int cnt = 0; cnt < slotCollMap.Length; ++cnt) {
			slotCollMap[cnt] = -1;
			for(int collIdx = 0; collIdx < collections.Length; ++collIdx) {
				if(mDeploySlots[cnt] == collections[collIdx]) {
					slotCollMap[cnt] = collIdx;
					break;
				}
			}
		}
		
		return slotCollMap;		
	}
	
	public T StructureFromCollectionGet(int collectionIdx) {
		T[] collections = CollectionGet();
		// Only -1 and indexes too large return null; any other negative index throws.
		if(collectionIdx == -1 || collectionIdx >= collections.Length) {
			return null;
		}

		return collections[collectionIdx];
	}
	
	public int SlotToCollectionMapGet(int slotIdx) {		
		T[] collections = CollectionGet();

		for(int collIdx = 0; collIdx < collections.Length; ++collIdx) {
			if(mDeploySlots[slotIdx] == collections[collIdx]) {
				return collIdx;
			}
		}
		
		return -1;		
	}
}
