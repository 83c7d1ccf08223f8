/*
 * Slot icon whose sprite shows availability. Deploy marks the slot used. Replenish waits
 * suspendDuration seconds, plays a blip, blinks for 1 second and then marks the slot available, so
 * a 3 second delay frees it after about 4 seconds.
 */
using UnityEngine;

using Activate.Unity.Util;

public class RadarSlot : MonoBehaviour {
    private const float BLINK_RATE = 0.1f;

    private RendererBlink mBlink;
    private tk2dSprite mSprite;
    private bool mAvailable = true;

    public bool available{
        get{ return mAvailable; }
        set{ 
            mAvailable = value;
            mSprite.SetSprite( mAvailable ? "icon_f16_01" : "icon_f16_02");
        }
    }

    void Awake(){
        mSprite = GetComponentInChildren<tk2dSprite>();
        mBlink = GetComponentInChildren<RendererBlink>();
        mBlink.blinkRate = BLINK_RATE;
    }

    public void Deploy(){
        available = false;
    }

    public void Replenish(float suspendDuration){
        // Invoke looks the method up by name, so renaming PrepSlot or OnBlinkDone silently stops
        // the callback.
        Invoke("PrepSlot", suspendDuration);
    }

    private void OnBlinkDone(){
        mBlink.enabled = false;
        mBlink.show = true;
        available = true;
    }

    private void PrepSlot(){
        AudioMgrDORVAVIA.Instance.Play(SFX.TARGET_BLIP);
        mBlink.enabled = true;

        Invoke("OnBlinkDone", 1f);
    }    
}
