/*
 * Listens through the microphone until the loudest pitch falls inside a configured frequency band,
 * then grants a scan bonus once and leaves for the defence setup scene. InitMic asks for camera
 * and microphone permission, plays the looping mic clip through this AudioSource and sets mInit.
 * After that, Update calls AnalyzeSound each frame until the first match sets mDoneAnalyze. The
 * back button and the two-second timer both end in GoBack, which stops the mic.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System;

[RequireComponent(typeof(AudioSource))]
public class SceneAudioScan : MonoBehaviour
{
    #region Inner Classes
    [System.Serializable]
    public class FreqRange
    {
        [SerializeField] private float mFreqStart;
        [SerializeField] private float mRange;

        public bool IsInRange(float curFreq)
        {
            // Both ends are exclusive: a start of 1000 with a range of 50 matches 1001 to 1049,
            // but not 1000 or 1050.
            return (curFreq > mFreqStart) && (curFreq < mFreqStart + mRange);
        }
    }
    #endregion
    /// <summary>
    /// Number of bins read per frame, a power of two as GetSpectrumData requires. Each bin spans
    /// half the output sample rate divided by this count, about 2.93 Hz at 48000.
    /// </summary>
    private const int SAMPLING_COUNT = 8192;

    [SerializeField] private tk2dTextMesh mLblFreq;
    [SerializeField] private tk2dTextMesh mLblFound;
    [SerializeField] private tk2dUIItem mBtnBack;
    [SerializeField] private ViewFinderSizer mViewFinder;
    [SerializeField] private Transform mFreqContainer;
    [SerializeField] private FreqRange[] mFreqRanges;
    [SerializeField] private nativeCamera mWebCamVid;

    private AudioSource mAudioSrc;

    private float mFrequency;
    private bool mInit;
    private bool mDoneAnalyze;
    private int mCurIdx;
    private float mElapsedTime;
    private float[] mSpectrumData = new float[SAMPLING_COUNT];

    private void Awake()
    {
        mAudioSrc = GetComponent<AudioSource>();
        mBtnBack.OnClick += GoBack;
    }

    private void Start() 
    {
        mViewFinder.Init();
        mFreqContainer.localPosition = new Vector3(0, -mViewFinder.sizeInWorld.y * 0.5f - 0.01f, -0.01f);

        StartCoroutine(InitMic());
        SceneMgr.Instance.TransitionIn(SceneMgr.TRANSITION.FADE);
    }

    private IEnumerator InitMic()
    {
        Debug.Log("InitMic - " + AudioSettings.outputSampleRate);
        
        yield return Application.RequestUserAuthorization(UserAuthorization.WebCam | UserAuthorization.Microphone);
        if (Application.HasUserAuthorization(UserAuthorization.WebCam | UserAuthorization.Microphone))
        {
            mAudioSrc.loop = true;
            mAudioSrc.mute = true;
            mAudioSrc.clip = Microphone.Start(null, true, 10, AudioSettings.outputSampleRate);
            // GetPosition stays 0 until the mic has written samples, so playback waits until the
            // clip holds data.
            while (!(Microphone.GetPosition(null) > 0)){
                yield return new WaitForEndOfFrame();
            }
            mAudioSrc.Play();
            mAudioSrc.mute = false;
            
            mWebCamVid.Init();
        }

        // Set even when permission is refused, so analysis starts in either case.
        mInit = true;
    }

    public void StopMic()
    {
        Microphone.End(null);
        mAudioSrc.Stop();
    }

    private void Update()
    {    
        if(mInit)
        {
            AnalyzeSound();    
        }  
    }

    private void AnalyzeSound()
    {
        if(mDoneAnalyze)
        {
            return;    
        } 

        AnimateProgress();
        
        mAudioSrc.GetSpectrumData(mSpectrumData, 0, FFTWindow.BlackmanHarris);
        float curVal = 0;
        int curIdx = 0;
        // Starting at bin 1 skips bin 0, so curIdx stays 0 only when no bin is above zero.
        for(int ii = 1; ii < SAMPLING_COUNT; ++ii)
        {
            if(mSpectrumData[ii] > curVal)
            {
                curVal = mSpectrumData[ii];
                curIdx = ii;
            }
        }

        float freq = curIdx;
        // Shifts the peak index toward the stronger neighbour. The peak value is above zero here,
        // so the divisions are defined. For example, a left ratio of 0.25 and a right ratio of 1
        // add 0.5 × (1 − 0.0625) = 0.46875.
        if(curIdx > 0 && curIdx < SAMPLING_COUNT - 1)
        {
            float left = mSpectrumData[curIdx - 1] / mSpectrumData[curIdx];
            float right = mSpectrumData[curIdx + 1] / mSpectrumData[curIdx];
            freq += 0.5f * (right * right - left * left);
        }
        // At 48000 Hz, bin 341 gives 341 × 24000 / 8192 ≈ 999.02, which is floored to 999.
        mFrequency = Mathf.FloorToInt(freq * (AudioSettings.outputSampleRate / 2) / SAMPLING_COUNT);

        for(int ii = 0; ii < mFreqRanges.Length; ++ii)
        {
            if(mFreqRanges[ii] == null)
            {
                continue;
            }
            if(mFreqRanges[ii].IsInRange(mFrequency))
            {
                mLblFreq.gameObject.SetActive(false);
                mLblFound.gameObject.SetActive(true);
                mLblFound.text = string.Format("Scanning success!\nYou gain {0} credits", GameDefs.BONUS_VP_SCAN_TVC);
                //send credits
                NetworkMgr.Instance.BonusCollectedSetTVC();
                GlobalDataGame.Instance.MyVptUpdate(GameDefs.BONUS_VP_SCAN_TVC);
                StartCoroutine(WaitAndGoBack());
                mDoneAnalyze = true;
                break;
            }
        }
    }

    private void AnimateProgress()
    {
        string[] lblAnim = { " ", ".", "..", "..." };
        // Once more than half a second has built up, the next of four strings is shown and the
        // timer resets; that frame's deltaTime is not added.
        if(mElapsedTime > 0.5f)
        {
            mLblFreq.text = lblAnim[mCurIdx];
            mElapsedTime = 0;
            mCurIdx = mCurIdx < lblAnim.Length - 1 ? mCurIdx + 1 : 0;
        }
        else
        {
            mElapsedTime += Time.deltaTime;
        }  
    }

    private IEnumerator WaitAndGoBack()
    {
        yield return new WaitForSeconds(2);
        GoBack();
    }

    private void GoBack()
    {
        StopMic();
        SceneMgr.Instance.SetNextScene("SceneRTSGameDefenceSetup", SceneMgr.TRANSITION.FADE);
    }
}
