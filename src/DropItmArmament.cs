/*
 * Holds one armament item on a plane: a dragged DragItmArmament is accepted only if the bit for
 * its type is set in the slot mask. The type property shows the mesh of the held type, and
 * typeHint previews a candidate type on a separate hint mesh. OnDropEval is the acceptance test.
 * OnDropped ends the drag of any item already held, then takes the new one without checking the
 * mask again.
 */
using UnityEngine;
using Activate.Unity.Obsolete;

public class DropItmArmament : MonoBehaviour, IDroppable
{
	[SerializeField] private ArmamentCollection mArmamentColl;
	[SerializeField] private MeshFilter mMeshFilter;
	[SerializeField] private MeshFilter mMeshHint;

	private BoxCollider mBox;
	private Transform mTrans;

	private DragItmArmament mCurItm;
	/// <summary>
	/// Bit n accepts the ARMAMENT whose int value is n; the default 0 accepts no type at all.
	/// </summary>
	private int mItmMask;

	private ARMAMENT mType = ARMAMENT.NONE;

	#region Interface
	public int itmMask {
		set { mItmMask = value; }
	}

	public Bounds bounds {
		get {
			return mBox.bounds;
		}
	}

	public bool occupied {		
		get {
			return mCurItm != null;
		}
	}

	public Vector3 pos {
		get {
			return mTrans.position;
		}

		set {
			mTrans.position = value;
		}
	}

	public IDraggable curItm {
		get {
			return mCurItm;
		}

		set {
			// Anything that is not a DragItmArmament becomes null here, which clears the slot type
			// and hides its mesh.
			mCurItm = value as DragItmArmament;
			if(mCurItm != null) {
				type = mCurItm.type;
			} else {
				type = ARMAMENT.NONE;
			}
		}
	}

	public ARMAMENT typeHint {
		set {
			if(value != ARMAMENT.NONE) {				
				// A type the mask rejects leaves any earlier hint showing unchanged.
				if(ItmEval(value)) {					
					mMeshHint.mesh = mArmamentColl.MeshGet(value);
					mMeshHint.gameObject.SetActive(true);
				}
			} else {
				mMeshHint.mesh = null;
				mMeshHint.gameObject.SetActive(false);
			}            
		}
	}

	public ARMAMENT type {
		get {
			return mType;
		}

		set {
			mType = value;
			if(mType != ARMAMENT.NONE) {
				mMeshFilter.mesh = mArmamentColl.MeshGet(mType);
				mMeshFilter.gameObject.SetActive(true);
			} else {
				mMeshFilter.mesh = null;
				mMeshFilter.gameObject.SetActive(false);
			}            
		}
	}
	#endregion

	#region MonoBehaviour
	void Awake() {
		mTrans = GetComponent<Transform>();
		mBox = GetComponentInChildren<BoxCollider>();
	}
	#endregion

	#region Public
	public void Reset() {
		ItmRemove();
	}

	public void ItmRemove() {
		if(curItm != null) {
			curItm.OnDragEnd();
		}
		curItm = null;
	}
	#endregion

	#region Protected
	/// <summary>
	/// Mask is INCLUSIVE
	/// </summary>
	/// <param name="evalType">Eval type.</param>
	private bool ItmEval(ARMAMENT evalType) {
		// For a type with int value 3 the bitmask is 8; a mask of 10 (bits 1 and 3) gives 8 & 10 =
		// 8, so that type is accepted.
		int bitmask = 1 << (int)evalType;
		return (bitmask & mItmMask) == bitmask;
	}
	#endregion

	#region IDroppable
	public bool OnDropEval(IDraggable dragItm) {
		DragItmArmament dragItmArmament = dragItm as DragItmArmament;
		if(dragItmArmament != null  && ItmEval(dragItmArmament.type)) {
			return true;
		}

		return false;
	}

	public void OnDropped(IDraggable dragItm) {
		DragItmArmament dragItmArmament = dragItm as DragItmArmament;
		if(occupied) {
			curItm.OnDragEnd();
		}

		curItm = dragItmArmament;
	}
	#endregion
}
