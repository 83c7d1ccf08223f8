/*
 * Fade transition drawn with a GUITexture tinted by SceneMgr.overlayColor. The GUITexture lives
 * under the persistent SceneMgr object, on its layer, so only SceneMgr's camera draws it. Going
 * out, alpha rises from 0 to 0.5 and is held at 0.5 across the level load. Coming in, it starts at
 * 0.5 and falls to 0, and then the object is hidden. SceneMgr.TransitionInit creates it, and
 * UnInit destroys it.
 */
using UnityEngine;

//================================================================================
public class TransFade : ITransition 
//================================================================================
{
	private GameObject mObj;
	private GUITexture mTex;
	
	//------------------------------------------
	public TransFade() 
	//------------------------------------------
	{
		mObj = new GameObject("TextureTransition");
		mObj.transform.parent = SceneMgr.Instance.transform;
		// GUITexture positions are in viewport units, so 0.5, 0.5 is the centre of the screen.
		mObj.transform.localPosition = new Vector3(0.5f, 0.5f, 0.5f);
		mObj.layer = SceneMgr.LAYER_ID;
		
		mTex = mObj.AddComponent<GUITexture>();
		mTex.color = SceneMgr.Instance.overlayColor;
		mTex.gameObject.layer = SceneMgr.LAYER_ID;
		mTex.texture = SceneMgr.texOverlay;
	}
	
	//------------------------------------------
	public void OnTransitionInStart() 
	//------------------------------------------
	{
		Color c = SceneMgr.Instance.overlayColor;
        c.a = 0.5f;
        mTex.color = c;

		mObj.SetActive(true);

		// Removes the transition layer from the main camera so the overlay is drawn only by
		// SceneMgr's camera.
		Camera.main.cullingMask &= ~(1 << SceneMgr.LAYER_ID);
	}
	
	//------------------------------------------
	public void OnTransitionInUpdate(float curRatio) 
	//------------------------------------------
	{
		// Eased ratio is inverted so alpha is (1 - eased) times 0.5 and falls as the transition
		// advances.
		curRatio = 1.0f - Tween.EvaluateRatio(Tween.TYPE.LINEAR_SIN, curRatio);
		
		Color c = mTex.color;
		c.a = curRatio * 0.5f;
		mTex.color = c;
	}
	
	//------------------------------------------
	public void OnTransitionInDone() 
	//------------------------------------------
	{		
		Color c = mTex.color;
		c.a = 0.0f;
		mTex.color = c;
		
		mObj.SetActive(false);
	}
	
	//------------------------------------------
	public void OnTransitionOutStart() 
	//------------------------------------------
	{
		Color c = SceneMgr.Instance.overlayColor;
        c.a = 0.0f;
        mTex.color = c;
		
		mObj.SetActive(true);

		Camera.main.cullingMask &= ~(1 << SceneMgr.LAYER_ID);
    }
	
	//------------------------------------------
	public void OnTransitionOutUpdate(float curRatio) 
	//------------------------------------------
	{
		curRatio = Tween.EvaluateRatio(Tween.TYPE.LINEAR_SIN, curRatio);
		
		Color c = mTex.color;
		c.a = curRatio * 0.5f;
		mTex.color = c;
    }
	
	//------------------------------------------
	public void OnTransitionOutDone() 
	//------------------------------------------
	{		
		Color c = mTex.color;
		// Held at 0.5 so the loaded scene starts at the same alpha that OnTransitionInStart sets.
		c.a = 0.5f;
		mTex.color = c;
	}
	
	//------------------------------------------
	public void UnInit() 
	//------------------------------------------
	{
		// Destroying the object also removes its GUITexture; both references are then cleared.
		MonoBehaviour.Destroy(mObj);
		mObj = null;
		mTex = null;
	}
}
