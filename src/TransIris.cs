/*
 * Iris transition built from a prefab loaded from Resources that carries an IrisMesh. The prefab
 * is parented under SceneMgr, set up with SceneMgr's camera and placed on its layer. Each update
 * passes the ratio to IrisMesh.SetOffset, forward going in and reversed going out. The constructor
 * subscribes the mesh to SceneMgr's resize event, and UnInit removes that subscription before
 * destroying the object.
 */
using UnityEngine;

//================================================================================
public class TransIris : ITransition 
//================================================================================
{
	private GameObject mObj;
	private IrisMesh mIris;
	
	//------------------------------------------
	public TransIris() 
	//------------------------------------------
	{
		mObj = (GameObject)MonoBehaviour.Instantiate(Resources.Load("Components/Iris/IrisPrefab"));;
		mObj.transform.parent = SceneMgr.Instance.transform;
		
		mIris = mObj.GetComponent<IrisMesh>();
		mIris.Init(SceneMgr.Instance.camTrans);
		mIris.gameObject.layer = SceneMgr.LAYER_ID;
		
		// Lets the iris react to screen size changes; UnInit must remove this handler again.
		SceneMgr.Instance.mOnScrnResizeEvent += mIris.OnScrnUpdate;
	}
	
	//------------------------------------------
	public void OnTransitionInStart() 
	//------------------------------------------
	{
		mObj.SetActive(true);

		// Keeps the main camera from also drawing the iris on the transition layer.
		Camera.main.cullingMask &= ~(1 << SceneMgr.LAYER_ID);
	}
	
	//------------------------------------------
	public void OnTransitionInUpdate(float curRatio) 
	//------------------------------------------
	{		
		mIris.SetOffset(curRatio);
	}
	
	//------------------------------------------
	public void OnTransitionInDone() 
	//------------------------------------------
	{
		// Hidden only after an in transition; after going out it stays active through the level
		// load until the next in transition ends.
		mObj.SetActive(false);
	}
	
	//------------------------------------------
	public void OnTransitionOutStart() 
	//------------------------------------------
	{
		mObj.SetActive(true);
		
		Camera.main.cullingMask &= ~(1 << SceneMgr.LAYER_ID);
    }
	
	//------------------------------------------
	public void OnTransitionOutUpdate(float curRatio) 
	//------------------------------------------
	{		
		// Offsets run from 1 down to 0 going out, the reverse of the in transition.
		mIris.SetOffset(1.0f - curRatio);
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
		// Unsubscribes before the object is destroyed so the event holds no handler on a destroyed
		// component.
		SceneMgr.Instance.mOnScrnResizeEvent -= mIris.OnScrnUpdate;
		
		MonoBehaviour.Destroy(mObj);
		mObj = null;
		mIris = null;
	}
}
