/*
 * A plane holding a fixed set of drop slots; PosXSet shows it and moves it along local x, keeping
 * y and z.
 */
using UnityEngine;

public class JetPlane : MonoBehaviour
{
	[SerializeField] private DropItmArmament[] mDropSlots;

	private Transform mTrans;

	public DropItmArmament[] dropItms { 
	get {
		return mDropSlots;
	}
	}

	public Transform transform {
		get {
			return mTrans;
		}
	}

	void Awake() {
		mTrans = GetComponent<Transform>();
	}

	public void PosXSet(float x) {
		gameObject.SetActive(true);
		Vector3 pos = mTrans.localPosition;
		pos.x = x;
		mTrans.localPosition = pos;
	}
	
}
