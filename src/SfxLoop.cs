/*
 * Keeps a looping sound going only while Play keeps being called. Each Play resets a timer.
 * Update, which the owner must call every frame since this is not a component, turns looping off
 * once the timer passes 1.5 clip lengths, letting the current pass end on its own.
 */
using UnityEngine;

[System.Serializable]
public class SfxLoop
{
    //********************************************************************************
    // PROPERTYS:
    //********************************************************************************
    public bool mute
    {
        get{ return mAudioSrc.mute;}
        set{ mAudioSrc.mute = value;}
    }

    public float volume{set{mAudioSrc.volume = value;}}

    //********************************************************************************
    // VARS:
    //********************************************************************************
    float           mElapsedTime    = 0;
    bool            mIsPlaying      = false;

    [SerializeField]
    AudioSource	mAudioSrc;


    //********************************************************************************
    // FUNCS:
    //********************************************************************************
    //--------------------------------------------------------------------------------
    public void Play()
    {
        // The AudioSource is started only on the first call of a run; later calls just refresh the
        // timer.
        if(!mIsPlaying)
        {
            mAudioSrc.Play();
            mAudioSrc.loop  = true;
            mIsPlaying      = true;
        }

        mElapsedTime    = 0;
    }

    //--------------------------------------------------------------------------------
    public void Update()
    {
        if(mIsPlaying)
        {
            // For example, a 2 second clip stops looping 3 seconds after the last Play. The next
            // Play then restarts it from the beginning.
            if(mElapsedTime > mAudioSrc.clip.length * 1.5f)
            {
                mAudioSrc.loop  = false;
                mIsPlaying      = false;
            }
            else
            {
                mElapsedTime += Time.deltaTime;
            }
        }
    }
}
