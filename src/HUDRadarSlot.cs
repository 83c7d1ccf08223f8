/*
 * Hands out the first free slot in array order and returns its index, or -1 when all are taken;
 * SlotReplenish forwards the delay to the slot at that index.
 */
using UnityEngine;

public class HUDRadarSlot : MonoBehaviour {
    [SerializeField] private RadarSlot[] mSlots;
   
    void Start () {
        
    }

    public int SlotDeploy(){
        for(int ii = 0; ii < mSlots.Length; ii++){
            if(mSlots[ii].available){
                mSlots[ii].Deploy();
                return ii;
            }
        }

        return -1;
    }

    public void SlotReplenish(int slotIdx, float suspend){
        mSlots[slotIdx].Replenish(suspend);
    }
}
