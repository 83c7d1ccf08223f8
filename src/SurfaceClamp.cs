/*
 * Keeps an object's height on a ground layer: after the object has moved far enough horizontally,
 * or when forced, it raycasts down from mTopBounds above itself and caches the hit height plus an
 * offset. Every LateUpdate then moves y toward the cached height. Subclasses hook in through
 * OnAwake, which runs before the first forced clamp, and OnMoveUpdate, which runs after each new
 * ground sample.
 */
using UnityEngine;

public class SurfaceClamp : MonoBehaviour {
	
	[SerializeField] 
	protected LayerMask mLayerMask;

	[SerializeField]
	protected float mAdditionalYOffset;

	[SerializeField]
	float mMoveThreshold = 10f;
	
	protected Transform mTransform;

	[SerializeField]
	protected float mTopBounds = 100f;

	Vector3 mPrevPos = Vector3.zero;

	float mGroundY;

	public Transform transform { get { return mTransform; } }

	protected void Awake() {
		mTransform = GetComponent<Transform>();
		OnAwake();
		PosClamp(true);
	}
	
	protected virtual void LateUpdate() {
		PosClamp();
	}
	
	protected virtual void OnMoveUpdate() {}

	public void PosClamp(bool force = false) {

		var deltaDistance = (mTransform.position - mPrevPos).sqrMagnitude;
		// Squared distances are compared; with a threshold of 10, the ground is sampled again only
		// after moving more than 10 units since the last sample.
		if(force || deltaDistance > mMoveThreshold * mMoveThreshold) {

			Vector3 pos = mTransform.position;
			pos.y += mTopBounds;

			RaycastHit hit;
			Ray ray = new Ray(pos, Vector3.down);
			if(Physics.Raycast(ray, out hit, Mathf.Infinity, mLayerMask.value)) {
				// On a miss the previous ground height is kept, which is 0 if there has never been
				// a hit.
				mGroundY = hit.point.y + this.mAdditionalYOffset;
			}

			mPrevPos = mTransform.position;

			OnMoveUpdate();
		} 

		Vector3 curPos = mTransform.position;
		if(force) {
			curPos.y = mGroundY;
		} else {
			// The blend factor is deltaTime×60, which is 1 at 60 frames per second and snaps y
			// straight to the ground; at lower frame rates it exceeds 1.
			curPos.y = Mathf.Lerp(curPos.y, mGroundY, Time.deltaTime * 60);
		}
		mTransform.position = curPos;

	}

	protected virtual void OnAwake() {}
}
