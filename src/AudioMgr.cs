/*
 * Base class for a sound manager that owns one looping music AudioSource and leaves sound effects
 * to subclasses. Awake adds and configures that source before calling the subclass hook, so every
 * music member needs Awake to have run first. Play(U) swaps the music clip either at once or
 * through a fade-in coroutine. FadeOut lowers the volume to zero, clears the clip and then calls
 * OnFadeOutDone. Both fades read the stored music volume every frame, so setting bgmVol during a
 * fade changes where it ends.
 */
using UnityEngine;
using System.Collections;


public abstract class AudioMgr<T,V,U> : MonoBehaviour
{
    //********************************************************************************
    // PROPERTYS:
    //********************************************************************************
    public virtual bool bgmMute
    {
        get{ return mBgmAudioSrc.mute;}
        set{ mBgmAudioSrc.mute = value;}
    }

    /// <summary>
    /// Stores the level that the fades scale toward, and also applies it to the source at once.
    /// </summary>
    public float bgmVol{set{mBgmVol = value; mBgmAudioSrc.volume = value;}}

    public abstract bool    sfxMute{get;set;}
    public abstract float   sfxVol{set;}

    //********************************************************************************
    // VARS:
    //********************************************************************************
    float               mBgmVol         = 0.5f;

    AudioSource			mBgmAudioSrc;
    AudioClip           mBgmClip;

    // Coroutine
    Coroutine               mRoutineFadeOut;
    /// <summary>
    /// Handles of the running fades, kept so that a new fade or a new Play can stop the old one
    /// first.
    /// </summary>
    Coroutine               mRoutineFadeIn;

    //********************************************************************************
    // FUNCS:
    //********************************************************************************
    //--------------------------------------------------------------------------------
    void    Awake()
    {
        // BGM initialize
        mBgmAudioSrc					= gameObject.AddComponent<AudioSource>();
        mBgmAudioSrc.playOnAwake		= false;
        mBgmAudioSrc.loop				= true;
        mBgmAudioSrc.bypassEffects		= true;

        // Subclass setup runs after the music source exists and is configured.
        OnAwake();
    }

    protected abstract void OnAwake();

    //--------------------------------------------------------------------------------
    public abstract void            Play(T sfxId);
    public abstract void            PlayLoop(V sfxId);
    public abstract void            StopLoop(V sfxId);

    //--------------------------------------------------------------------------------
    public void Play(U bgmId, float fadeInDur = 0)
    {
        AudioClip   clipTmp = BgmGet(bgmId);
        // Asking for the clip already on the source returns here without stopping any running
        // fade, so a fade-out of that same clip keeps going.
        if(clipTmp == mBgmAudioSrc.clip)    return;

        // Both fades are stopped before the new clip starts, so an older coroutine no longer
        // changes the volume or clears the clip. A fade-out stopped here never reaches
        // OnFadeOutDone.
        if(mRoutineFadeOut != null)
            StopCoroutine(mRoutineFadeOut);

        if(mRoutineFadeIn != null)
            StopCoroutine(mRoutineFadeIn);

        // A fade of zero or less starts at once at the saved bgmVol.
        if(fadeInDur > 0)
        {
            // The clip is parked in a field because the coroutine reads it from there.
            // StartCoroutine runs BgmFade up to its first yield right away, so the source already
            // holds the new clip when Play returns.
            mBgmClip            = clipTmp;
            mRoutineFadeIn	= StartCoroutine(BgmFade(fadeInDur));
        }
        else
        {
            mBgmAudioSrc.clip   = clipTmp;
            mBgmAudioSrc.volume = mBgmVol;
            mBgmAudioSrc.Play();
        }
    }

    //--------------------------------------------------------------------------------
    // BGM starts with fade in.
    //--------------------------------------------------------------------------------
    IEnumerator BgmFade(float dur)
    {
        float   curRatio    = 1f;
        // Ratio step per second. For example, dur 2 gives 0.5, so at 60 frames per second curRatio
        // grows by about 0.0083 a frame and reaches 1 after roughly 120 frames. With bgmVol 0.5,
        // the volume halfway through is 0.25.
        float   vel         = 1f / dur;

        curRatio    = 0f;
        mBgmAudioSrc.volume = curRatio;
        mBgmAudioSrc.clip   = mBgmClip;
        mBgmAudioSrc.Play();

        // Runs while curRatio is at most 1. The assignment after the loop then sets the exact
        // target volume, since the last step usually overshoots.
        while (curRatio <= 1f)
        {
            mBgmAudioSrc.volume = curRatio * mBgmVol;
            curRatio += Time.smoothDeltaTime * vel;
            
            yield return new WaitForEndOfFrame();
        }
        
        mBgmAudioSrc.volume = mBgmVol;
        // Cleared once the clip has been handed to the source.
        mBgmClip            = null;
    }

    //--------------------------------------------------------------------------------
    public void	FadeOut(float duration)
    {
        if(mRoutineFadeOut != null)
            StopCoroutine(mRoutineFadeOut);

        // Only the previous fade-out is stopped here; a running fade-in is left as it is.
        mRoutineFadeOut = StartCoroutine(OnFadeOut(duration));
    }

    //--------------------------------------------------------------------------------
    // BGM finishes with FadeOut coroutine.
    //--------------------------------------------------------------------------------
    IEnumerator	OnFadeOut(float dur)
    {
        float   curRatio    = 1f;
        // Same rate as the fade-in: for example, dur 1 with a 0.02 second frame lowers the ratio
        // by 0.02 each frame.
        float   vel         = 1f / dur;

        while (curRatio >= 0f)
        {
            mBgmAudioSrc.volume = curRatio * mBgmVol;
            curRatio -= Time.smoothDeltaTime * vel;
            
            yield return new WaitForEndOfFrame();
        }
        // The loop exits once the ratio drops below zero, so the volume is pinned to zero before
        // stopping. Clearing the clip lets a later Play of the same clip get past the early return
        // in Play.
        mBgmAudioSrc.volume = 0;
        mBgmAudioSrc.Stop();
        mBgmAudioSrc.clip   = null;

        // Subclass hook, reached only when the fade finishes without being stopped.
        OnFadeOutDone();
    }
    //--------------------------------------------------------------------------------
    protected abstract AudioClip BgmGet(U bgmId);

    //--------------------------------------------------------------------------------
    protected abstract void OnFadeOutDone();

    //--------------------------------------------------------------------------------
    public abstract float    SfxDurationGet(T sfx);
}
