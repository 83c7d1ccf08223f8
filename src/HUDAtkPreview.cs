/*
 * Runs a short attack preview. Show resets the target, starts the attacker's flyby with 1.5 times
 * the estimated time, clears pooled projectiles and activates this object, which shows the preview
 * quad in place of the noise object. Once the target's hit points are depleted, Update waits about
 * one second and then deactivates the object again.
 */
using UnityEngine;
using Activate.Unity.Util;

public class HUDAtkPreview : MonoBehaviour {
    [SerializeField] private PlaneFlybyTarget mTarget;
    [SerializeField] private PlaneFlybyAtk mAtker;
    [SerializeField] private Camera mCam;
    [SerializeField] private GameObject mPreviewQuad; //reference for show.
    [SerializeField] private GameObject mPreviewNoise;
    [SerializeField] private PoolProjectileBase mPoolProjectile;

    private float mElapsedTime;
    private bool mTargetDestroyed;
    
    void Awake(){
        mTarget.mOnHiPtsDepleted += OnTargetDepleted;
        // Deactivated as soon as it has subscribed, so the preview stays hidden until Show is
        // called.
        gameObject.SetActive(false);
    }

    void OnEnable(){
        mPreviewQuad.SetActive(true);
        mPreviewNoise.SetActive(false); 
    }

    void OnDisable(){
        mPreviewQuad.SetActive(false); 
        mPreviewNoise.SetActive(true);
    }

    public void Show(float estimatedTime){
        gameObject.SetActive(true);
        mTarget.Reset();
        // Example: an estimate of 2 seconds gives a 3 second flyby, and the plane spawns
        // correspondingly farther from the target.
        mAtker.FlybyBegin(estimatedTime * 1.5f);
        mElapsedTime = 0f;
        mTargetDestroyed = false;
        mPoolProjectile.ReleaseAll();
    }

    void Update(){
        if(mTargetDestroyed){
            // The timer only advances after the target is destroyed, and Show resets it to 0, so
            // the preview stays up for roughly one second after destruction.
            if(mElapsedTime > 1f){
                gameObject.SetActive(false);
                mTargetDestroyed = false;
            }else{
                mElapsedTime += Time.deltaTime;
            }
        }
    }
    
    private void OnTargetDepleted(IDamageable unit){
        print("TARGET DESTROYED");
        mTargetDestroyed = true; 
    }
}
