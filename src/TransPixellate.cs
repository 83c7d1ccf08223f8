/*
 * Pixellate transition that adds an ImgEffectPixellate to SceneMgr's object and animates its cell
 * count and tint alpha. Coming in, the cell count follows cubic easing up to 50 while alpha falls
 * to 0. Going out, the count drops from 41 to 1 while alpha rises from 0 to 1. The effect
 * component is destroyed in UnInit.
 */
using UnityEngine;

//================================================================================
public class TransPixellate : ITransition 
//================================================================================
{
	private ImgEffectPixellate mPixellate;
	
	private int mMaxCellCount = 1;
	
	//------------------------------------------
	public TransPixellate() 
	//------------------------------------------
	{
		// Adding the component runs its OnEnable, which looks up the shader.
		mPixellate = SceneMgr.Instance.gameObject.AddComponent<ImgEffectPixellate>();
	}
	
	//------------------------------------------
	public void OnTransitionInStart() 
	//------------------------------------------
	{
		mMaxCellCount = 50;
		mPixellate.mCellCount = mMaxCellCount;
		mPixellate.enabled = true;
	}
	
	//------------------------------------------
	public void OnTransitionInUpdate(float curRatio) 
	//------------------------------------------
	{
		// Alpha stays at 1 for the first fifth, then falls linearly. Ratio 0.2 gives 1.0, 0.6
		// gives 0.5, and 1 gives 0.
		float fadeRatio = Mathf.Clamp01((1.0f - curRatio) * 1.25f);
		
		Color c = SceneMgr.Instance.overlayColor;
		c.a = fadeRatio;
		mPixellate.mColor = c;
		
		float pixRatio = Tween.EvaluateRatio(Tween.TYPE.CUBIC, curRatio);
		// Truncated to int, so the count changes in whole steps up to mMaxCellCount.
		mPixellate.mCellCount = (int)(pixRatio * mMaxCellCount);
	}
	
	//------------------------------------------
	public void OnTransitionInDone() 
	//------------------------------------------
	{
		// Disabled only after coming in; after going out the effect stays on across the level
		// load.
		mPixellate.enabled = false;
	}
	
	//------------------------------------------
	public void OnTransitionOutStart() 
	//------------------------------------------
	{
		mMaxCellCount = 40;
		mPixellate.enabled = true;
		mPixellate.mCellCount = mMaxCellCount;
	}
	
	//------------------------------------------
	public void OnTransitionOutUpdate(float curRatio) 
	//------------------------------------------
	{	
		float fadeRatio = curRatio;
		
		Color c = SceneMgr.Instance.overlayColor;
		c.a = fadeRatio;
		mPixellate.mColor = c;
		
		// Count starts at 41 and ends at 1; at ratio 0.5 it is 1 + 20 = 21.
		mPixellate.mCellCount = 1 + (int)((1.0f - curRatio) * mMaxCellCount);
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
		// Removes the component from SceneMgr's object; a later PIXELLATE transition adds a new
		// one.
		MonoBehaviour.Destroy(mPixellate);
		mPixellate = null;
	}
}
