/*
 * Combines TransformMoveClamp and RotateForce into one jet unit and starts its looping flight
 * sound on Awake. LateUpdate hands the frame's acceleration to the rotation before UpdateForce
 * clears it, so this order must be kept.
 */
using UnityEngine;

public class UnitPlaneRefuel : MonoBehaviour {
	private TransformMoveClamp mMove;
	private RotateForce mRot;
	private Transform mTransform;
	public new Transform transform { get { return mTransform; } }
	public float speedMax { get { return mMove.speedMax; } }
	public bool clampPos { set { mMove.clampPos = value; } }
	void Awake() {
		mTransform = GetComponent<Transform>();
		mMove = GetComponent<TransformMoveClamp>();
		mRot = GetComponent<RotateForce>();
		AudioMgrDORVAVIA.Instance.PlayLoop(SFX_LOOP.JET_FLIGHT, mTransform, Vector3.zero);
	}
	void LateUpdate() {
		mRot.curForce = mMove.accelCur;
		mMove.UpdateForce();
		mRot.UpdateForce();
	}
	public void ApplyForce(Vector3 force) {
		mMove.ApplyForce(force);
	}
	public void MoveTo(Vector3 targetPos) {
		mMove.MoveTo(targetPos);
	}
	public void ForceReset() {
		mMove.Reset();
		mRot.Reset();
	}
}
