/*
 * Damageable target whose hit points are set to the maximum in Awake and in Reset. ApplyDamage
 * lowers them and never goes below zero; on reaching zero it plays the explosion, deactivates the
 * object, plays a sound and raises mOnHiPtsDepleted.
 */
using UnityEngine;

using Activate.Unity.Util;

public class PlaneFlybyTarget : MonoBehaviour, IDamageable {
    public System.Action<IDamageable> mOnHiPtsDepleted;
    [SerializeField] int mHitPtsMax;
    [SerializeField] private ParticleSystem mParticleExplode;

    private float mHitPts;

    public int hitPoints{
        get{ return (int)mHitPts; }
    }
    
    public void ApplyDamage(float dmg){
        // Further damage after depletion is ignored, so the callback fires once per Reset.
        if(mHitPts <= 0f) return;
        // Example: 30 hit points and 50 damage give 0, not -20.
        mHitPts = (dmg > mHitPts)? 0f : mHitPts - dmg;
        if(mHitPts == 0f){
            mParticleExplode.Play();
            gameObject.SetActive(false);
            AudioMgrDORVAVIA.Instance.Play(SFX.EXPLOSION_DESTROYED);
            if(mOnHiPtsDepleted != null){
                mOnHiPtsDepleted( this );
            }
        }
    }

    void Awake(){
        mHitPts = mHitPtsMax;
    }

    public void Reset(){
        mHitPts = mHitPtsMax;
        gameObject.SetActive(true);
    }
}
