/*
 * Drives a refuelling boom. Each frame a random force feeds the TransformMoveClamp, and the tube
 * turns to face the boom. While connected, the boom is pinned to its target's position. Connect
 * and Disconnect stretch or restore the boom end, toggle the random force, and play the connect
 * effect and a sound.
 */
using UnityEngine;

public class RefuelBoom : MonoBehaviour
{
	[SerializeField] private ParticleSystem mBoomConnect;
	[SerializeField] private Transform mTube;
	[SerializeField] private Transform mBoomEnd;
	[SerializeField] private Transform mBoomEndPoint;

	private TransformMoveClamp mMove;
	private Transform mTrans;
	private RandForce mRandForce;
	private float mBoomDistanceDefault;

	private Transform mConnectTo;

	#region Interface
	public Transform transform {
		get {
			return mTrans;
		}
	}

	public Vector3 center {
		get {
			return mMove.center;
		}

		set {
			mMove.center = value;
		}
	}

	public bool randDir {
		get {
			return mRandForce.enabled;
		}

		set {
			mRandForce.enabled = value;
		}
	}
	#endregion

	#region MonoBehaviour
	void Awake() {
		mTrans = GetComponent<Transform>();
		mMove = GetComponent<TransformMoveClamp>();
		mRandForce = GetComponent<RandForce>();

		mBoomDistanceDefault = mBoomEnd.localPosition.y;
	}

	void Update() {
		Vector3 randForce = mRandForce.UpdateForce();

		mMove.ApplyForce(randForce);
		mMove.UpdateForce();

		Vector3 heading = mTrans.position - mTube.position;
		Debug.DrawRay(mTube.position, heading);
		mTube.rotation = Quaternion.LookRotation(heading);

		// This runs after the mover update, so a connected target's position overrides that
		// frame's movement.
		if(mConnectTo != null) {
			mTrans.position = mConnectTo.position;
		}
	}
	#endregion

	#region Public
	public void Connect(Transform connectTo) {		
		mBoomConnect.Play();
		mRandForce.enabled = false;
		mConnectTo = connectTo;
		mMove.Reset();

		AudioMgrDORVAVIA.Instance.Play(SFX.BOOM_CONNECT);

		// With a default end height of 5 and a gap of 30, the end moves to local y 5 + 30 + 10 =
		// 45.
		float distance = Vector3.Distance(mBoomEndPoint.position, connectTo.position) + 10.0f;
		Vector3 localPos = mBoomEnd.localPosition;
		localPos.y = mBoomDistanceDefault + distance;
		mBoomEnd.localPosition = localPos;
	}

	public void Disconnect() {		
		mBoomConnect.Play();
		mRandForce.enabled = true;
		mConnectTo = null;

		AudioMgrDORVAVIA.Instance.Play(SFX.BOOM_DISCONNECT);
		
		Vector3 localPos = mBoomEnd.localPosition;
		localPos.y = mBoomDistanceDefault;
		mBoomEnd.localPosition = localPos;
	}

	public bool IsCentered(float minD) {
		// Only the signed vertical gap counts: with center.y 10, a boom at y 12 gives -2, which
		// passes any positive minD.
		return mMove.center.y - mTrans.position.y < minD;
	}

	public void MoveTo(Vector3 dest) {

		Debug.DrawLine(mTrans.position, dest, Color.cyan);
		mMove.MoveTo(dest);
	}

	public Vector3 RandPos() {
		Vector3 randPos = mMove.center;
		// Keeps the center's y and z; x becomes half of the x of the mover's random bound.
		randPos.x = mMove.RandPosBound().x * 0.5f;
		return randPos;
	}

	public void ApplyForce(Vector3 force) {
		mMove.ApplyForce(force);
	}

	public void ResetForce() {
		mMove.Reset();
	}

	#endregion
}
