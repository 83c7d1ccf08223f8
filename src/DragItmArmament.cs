/*
 * A draggable armament item that shows the mesh for its ARMAMENT type and snaps back to its slot
 * after every drag. Awake takes the mesh from the collection and puts it on both its own
 * MeshFilter and a display MeshFilter. It also pads the collider to fit the mesh and hides its own
 * renderer. Through the IDraggable callbacks, a drag's start stores the slot position and shows
 * the renderer. An end or a drop restores that position and hides it again, and a drop also
 * records the target.
 */
using UnityEngine;

public class DragItmArmament : MonoBehaviour, IDraggable {
	[SerializeField]
	private Transform mTransRef;
	[SerializeField]
	private ARMAMENT mType = ARMAMENT.NONE;
	[SerializeField]
	private ArmamentCollection mArmamentColl;
	[SerializeField]
	private MeshFilter mMeshFilterDisplay;

	private BoxCollider mBox;
	private Transform mTrans;
	private IDroppable mCurDrop;
	private Vector3 mSlotPos;
	private Transform mOriSlot;
	private Material mMat;
	private Renderer mRen;

	public Bounds bounds {
        get {
            return mBox.bounds;
        }
    }

	/// <summary>
	/// Always reports true; assignments are ignored.
	/// </summary>
	public bool draggable {
        get {
            return true;
        }
        set {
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

    public IDroppable curDrop {
        get {
            return mCurDrop;
        }
        set {
            mCurDrop = value;
        }
    }

	public Color color {
		set {
			mMat.color = value;
		}
	}

	public ARMAMENT type {
		get {
			return mType;
		}
	}

	public Transform transformRef {
		get {
			return mTransRef;
		}
	}
	
    private void Awake() {
        mTrans = GetComponent<Transform>();
		mBox = GetComponentInChildren<BoxCollider>();
		mRen = GetComponent<Renderer>();
		// Renderer.material gives this renderer its own material instance, so setting color tints
		// only this item.
		mMat = mRen.material;
		mOriSlot = mTrans.parent;
		mRen.enabled = false;
		
		Mesh mesh = mArmamentColl.MeshGet(mType);
		mMeshFilterDisplay.mesh = mesh;
		GetComponent<MeshFilter>().mesh = mesh;
		//pad a bit for better gui touch control
		mBox.size = mesh.bounds.size + Vector3.one * 5;
		//drop it to the floor, or half 
		Vector3 refPos = mTransRef.localPosition;
		// Lowers the reference transform by half the padded box height; e.g. a mesh 10 high gives
		// a box 15 high and y = -7.5.
		refPos.y = -mBox.size.y * 0.5f;
		mTransRef.localPosition = refPos;
    }

	public void OnDragBegin() {
		mSlotPos = pos;
		mRen.enabled = true;
	}

    public void OnDrag() {
    }

    public void OnDragEnd() {
		pos = mSlotPos;
		mRen.enabled = false;
    }

    public void OnDropped(IDroppable dropItm) {
        // A drop target that is not a DropItmArmament is stored as null.
        mCurDrop = dropItm as DropItmArmament;
		pos = mSlotPos;
		mRen.enabled = false;
    }

	public void Reset() {
	}
}
