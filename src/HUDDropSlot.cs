/*
 * A HUD frame for one drop slot: the owner positions it and sizes its sprite to a world-space
 * bounds box. Pressing its delete button raises OnBtnDelete, then resets the label to its empty
 * text.
 */
using UnityEngine;

public class HUDDropSlot : MonoBehaviour
{
	[SerializeField] private tk2dTextMesh mLbl;
	[SerializeField] private tk2dUIItem mBtnDel;
	[SerializeField] private tk2dSlicedSprite mSprite;

	private Transform mTrans;

	public event System.Action<HUDDropSlot> OnBtnDelete;

	#region Interface
	public Vector3 position {
		set {
			Vector3 pos = value;
			pos.z = mTrans.position.z;
			mTrans.position = pos;
		}
	}

	public string lbl {
		set {
			mLbl.text = value;
		}
	}
	#endregion

	#region MonoBehaviour
	void Awake() {
		mTrans = GetComponent<Transform>();
		mBtnDel.OnClick += OnBtnDel;
	}
	#endregion

	#region Public
	public void Draw(Bounds b, Vector2 uiCamScaleOverride) {
		
		float screenRatio = (float)Screen.height / (float)Screen.width;
		
		Camera cam = Camera.main;
		
		Vector3 minView = cam.WorldToScreenPoint(b.min);
		Vector3 maxView = cam.WorldToScreenPoint(b.max);
		
		Vector3 delta = maxView - minView;

		// Width and height are the on-screen pixel span between the bounds corners, divided by the
		// UI camera's scale so the sprite matches in UI units.
		mSprite.dimensions = new Vector2(Mathf.Abs(delta.x)/uiCamScaleOverride.x, Mathf.Abs(delta.y)/uiCamScaleOverride.y);

	}

	public void Reset() {
		lbl = "EMPTY";
	}
	#endregion

	#region Callback
	void OnBtnDel() {
		if(OnBtnDelete != null) {
			OnBtnDelete(this);
		}
		Reset();
	}
	#endregion
}
