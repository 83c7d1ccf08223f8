/*
 * Keeps a registry of decoration objects. Awake gathers every RtsObjectDeco already in the scene
 * and Start registers them. DecoCreate adds new ones built by the sibling RtsDecoFactory. Each
 * registered deco calls DecoDestroy through its mOnDestroyPre hook. The list and the
 * GameObject-to-object map are kept in step, and mOnDecoCreate and mOnDecoDestroy let other code
 * follow both events.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class DecoMgrCollection : MonoBehaviour {

	public  Action<RtsObjectDeco> mOnDecoCreate;
	public  Action<RtsObjectDeco> mOnDecoDestroy;

	private Dictionary<GameObject, AbstractRTSObject> mMapGameObjToRTSObj = new Dictionary<GameObject, AbstractRTSObject>();
	private List<RtsObjectDeco>  mDecos;
	public  List<RtsObjectDeco>  decosAll{
		get{return mDecos;}
	}

	private RtsDecoFactory       mFactory;



	void Awake(){
		mFactory  = GetComponent<RtsDecoFactory>();
		// DecoCreate appends to this list, so Awake must have run before it; Start later walks the
		// same list.
		mDecos    = FindObjectsOfType<RtsObjectDeco>().ToList<RtsObjectDeco>();
	}

	void Start(){
		foreach(var deco in mDecos){
			// Those that DecoCreate made before this Start ran (a scene's Start loading a layout)
			// are registered already.
			if(mMapGameObjToRTSObj.ContainsKey(deco.gameObject)) continue;
			mMapGameObjToRTSObj.Add(deco.gameObject, deco);
			deco.mOnDestroyPre += DecoDestroy;

			if(mOnDecoCreate != null){
				mOnDecoCreate(deco);
			}
		}
	}

	public RtsObjectDeco DecoCreate(DECORATIONS type, Vector3 startPos, Vector3 rot){
		var deco   = mFactory.DecoCreate(type, startPos, rot);
		deco.mOnDestroyPre += DecoDestroy;

		mDecos.Add(deco);
		mMapGameObjToRTSObj.Add(deco.gameObject, deco);

		if(mOnDecoCreate != null){
			mOnDecoCreate(deco);
		}

		return deco;
	}

	public void DecoDestroy(AbstractRTSObject rtsObj){
		RtsObjectDeco deco = (RtsObjectDeco)rtsObj;

		deco.mOnDestroyPre -= DecoDestroy;
		mDecos.Remove(deco);
		mMapGameObjToRTSObj.Remove(deco.gameObject);

		var decoCollider      = deco.collider;
		if(!decoCollider.enabled){
			decoCollider.enabled  = true;
		}
		decoCollider.enabled = true;//Reset to the collider is available in the build. Perhaps ther is a Unity issue?

		if(mOnDecoDestroy != null){
			mOnDecoDestroy(deco);
		}
	}

	public void DecoClearAll(){
		int i = mDecos.Count;
		// Walks from the end so that the indexes still to visit stay valid when destroying an
		// entry removes it from mDecos through DecoDestroy; null entries are skipped.
		while(--i >= 0){
			if(mDecos[i] != null){
				mDecos[i].RTSObjDestroy();
			}
		}
	}

	public AbstractRTSObject GameObjectToRTSObjectMap(GameObject gameObj){
		AbstractRTSObject rtsObj = null;
		mMapGameObjToRTSObj.TryGetValue(gameObj, out rtsObj);
		return rtsObj;
	}
}
