/*
 * Gathers every RtsObjectItm in the scene at Awake, and at Start gives each item the same shared
 * list and maps its GameObject to it for lookup.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ItmMgrCollection : MonoBehaviour {

	private List<RtsObjectItm>  mItms;
	public  List<RtsObjectItm>  itemsAll{
		get{return mItms;}
	}

	private Dictionary<GameObject, AbstractRTSObject> mMapGameObjToRTSObj = new Dictionary<GameObject, AbstractRTSObject>();

	void Awake(){
		mItms = FindObjectsOfType<RtsObjectItm>().ToList<RtsObjectItm>();
		print("RTS ITEMS:" + mItms.Count);
	}

	void Start(){
		foreach(var itm in mItms){
			itm.itmsAll = mItms;
			mMapGameObjToRTSObj.Add(itm.gameObject, itm);
		}
	}

	/// <summary>
	/// Returns null for a GameObject that is not mapped, including any lookup made before Start.
	/// </summary>
	public AbstractRTSObject GameObjectToRTSObjectMap(GameObject gameObj){
		AbstractRTSObject rtsObj = null;
		mMapGameObjToRTSObj.TryGetValue(gameObj, out rtsObj);
		return rtsObj;
	}

}
