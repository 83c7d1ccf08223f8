using UnityEngine;

/// <summary>
/// Creates the health bars that follow RTS objects, one prefab per bar type, under this object
/// (the UI). A new bar stays hidden until its object's first hit-point update.
/// </summary>
public class UnitMgrBarHpSetup : MonoBehaviour {

	public enum BAR_TYPE {
		FOLLOW_SMALL,
		FOLLOW_MEDIUM,
	}

	public class BarAttr {
		public BAR_TYPE mType;
		/// <summary>
		/// Height of the bar above the object's origin, in world units.
		/// </summary>
		public float mYOffset;
	}

	[SerializeField] [EnumArrayMap(typeof(BAR_TYPE))]
	private RtsObjBarHp[] mBarPrefabs;

	private Transform mTransform;

	void Awake(){
		mTransform = GetComponent<Transform>();
	}

	public void BarHpCreate(BarAttr attr, AbstractRTSObject rtsObj){
		RtsObjBarHp bar = Instantiate(mBarPrefabs[(int)attr.mType]);
		bar.transform.SetParent(mTransform, false);
		// Activated before Init, so prefabs may be stored inactive.
		bar.gameObject.SetActive(true);
		bar.Init(rtsObj, new Vector3(0, attr.mYOffset, 0));
		bar.gameObject.SetActive(false);
	}
}
