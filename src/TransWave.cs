/*
 * Wave transition that adds an ImgEffectWave to SceneMgr's object. Each update scales the
 * horizontal wave amplitude against mAmpMax and advances the effect's time by capped real delta
 * times its speed. It also sets the overlay alpha through Math.CalcRelativeRatio, over the window
 * 0 to 0.6 coming in and 0.2 to 1 going out. Coming in, the amplitude shrinks from 0.2 to 0; going
 * out, it grows from 0 to 0.2.
 */
using UnityEngine;

using Activate.Unity.Util;

//================================================================================
public class TransWave : ITransition 
//================================================================================
{
	private ImgEffectWave mEffectWave;
	
	/// <summary>
	/// Largest horizontal amplitude, reached at the start of the in transition and at the end of
	/// the out transition.
	/// </summary>
	private float mAmpMax = 0.2f;
	
	//------------------------------------------
	public TransWave() 
	//------------------------------------------
	{
		mEffectWave = SceneMgr.Instance.gameObject.AddComponent<ImgEffectWave>();
		mEffectWave.mAmpX = mAmpMax;
		// Frequency 7 and speed 8 are set once here and kept for both directions.
		mEffectWave.mFreqX = 7.0f;
		mEffectWave.mSpd = 8.0f;
	}
	
	//------------------------------------------
	public void OnTransitionInStart() 
	//------------------------------------------
	{
		mEffectWave.enabled = true;
	}
	
	//------------------------------------------
	public void OnTransitionInUpdate(float curRatio) 
	//------------------------------------------
	{
		float fadeRatio = 1 - Math.CalcRelativeRatio(0.0f, 0.6f, curRatio);
		
		Color c = SceneMgr.Instance.overlayColor;
		c.a = fadeRatio;
		mEffectWave.mColor = c;

		// Inverted so the amplitude shrinks. At ratio 0.25, mAmpX is 0.75 times 0.2, which is
		// 0.15.
		curRatio = 1.0f - curRatio;
		mEffectWave.mAmpX = curRatio * mAmpMax;
		// About 0.01667 times 8, so 0.133 per frame at 60 fps. mCurTime is never reset, so the
		// wave phase carries over from one transition to the next.
		mEffectWave.mCurTime += SceneMgr.deltaTimeCapped * mEffectWave.mSpd;
	}
	
	//------------------------------------------
	public void OnTransitionInDone() 
	//------------------------------------------
	{
		mEffectWave.enabled = false;
	}
	
	//------------------------------------------
	public void OnTransitionOutStart() 
	//------------------------------------------
	{
		mEffectWave.enabled = true;
		// Going out starts with a flat image, then the amplitude grows with the ratio.
		mEffectWave.mAmpX = 0.0f;
	}
	
	//------------------------------------------
	public void OnTransitionOutUpdate(float curRatio) 
	//------------------------------------------
	{	
		float fadeRatio = Math.CalcRelativeRatio(0.2f, 1.0f, curRatio);
		
		Color c = SceneMgr.Instance.overlayColor;
		c.a = fadeRatio;
		mEffectWave.mColor = c;
		
		mEffectWave.mAmpX = curRatio * mAmpMax;
		mEffectWave.mCurTime += SceneMgr.deltaTimeCapped * mEffectWave.mSpd;
    }
	
	//------------------------------------------
	public void OnTransitionOutDone() 
	//------------------------------------------
	{		
	}
	
	//------------------------------------------
	public void UnInit() 
	//------------------------------------------
	{
		// Removes the effect component; both directions of a later WAVE transition need a new
		// TransWave.
		MonoBehaviour.Destroy(mEffectWave);
		mEffectWave = null;
	}
}
