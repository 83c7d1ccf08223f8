using UnityEngine;

/// <summary>
/// Extends the ground clamp with surface alignment. Four rays are cast from the corners of a box
/// around the object, and their hit normals are averaged into an up vector whenever the base class
/// samples the ground again. Each LateUpdate clamps the height first, then eases a stored
/// orientation toward the rotation that takes world up to that vector. It writes the orientation to
/// the transform only when updating is enabled.
/// </summary>
public class SurfaceClampOrient : SurfaceClamp {

	[SerializeField]
    [Tooltip("Orients with surface. If changine heading, need to disable this and manually setup the baseOrientation")]
	bool mUpdateOrientation = true;
	
	[SerializeField]
	Vector3 mExtents = new Vector3(10, 10, 10);
	
	[SerializeField]
	float mOrientSpd = 5;
	
	/// <summary>
	/// Corner offsets of the sampling box in local space; they are set in OnAwake.
	/// </summary>
	Vector3[] mRayPts = new Vector3[4];
	
	Vector3 mResultantUp = Vector3.zero;
	
	Quaternion mOrientation = Quaternion.identity;

	public Quaternion orientation { get { return mOrientation; } }

	protected override void OnAwake() {
		// The rays start mTopBounds plus the box half-height above the object, so they begin above
		// the surface they are sampling.
		float y = this.mTopBounds + this.mExtents.y;
		float x = mExtents.x;
		float z = mExtents.z;
		
		mRayPts[0] = new Vector3( x,  y,  z );
		mRayPts[1] = new Vector3(-x,  y,  z );
		mRayPts[2] = new Vector3( x,  y, -z );
		mRayPts[3] = new Vector3(-x,  y, -z );
		
		// The base Awake has already cached mTransform before calling this, so the corner rays can
		// run here and the orientation starts aligned with no easing.
		OnMoveUpdate();
		mOrientation = Quaternion.FromToRotation(Vector3.up, mResultantUp);
	}
	
	protected override void LateUpdate() {
		base.LateUpdate();
		
		// The target rotation is built from world up alone, so writing it to the transform
		// discards any heading about the vertical axis.
		var toT = Quaternion.FromToRotation(Vector3.up, mResultantUp);
		mOrientation = Quaternion.Lerp(mOrientation, toT, Time.deltaTime * mOrientSpd);
		
		if(mUpdateOrientation) {
			mTransform.rotation = mOrientation;
		}
	}
	
	protected override void OnMoveUpdate() {
		Vector3 up = Vector3.zero;
		Ray ray = new Ray(Vector3.zero, mTransform.TransformDirection(Vector3.down));
		for(int i = 0; i < mRayPts.Length; i++) {
			// Corner points turn with the object's current rotation, and the rays follow its local
			// down direction.
			Vector3 pt = mTransform.position + (mTransform.rotation * mRayPts[i]);
			ray.origin = pt;
			
			RaycastHit hit;
			if(Physics.Raycast(ray, out hit, Mathf.Infinity, mLayerMask.value)) {
				up += hit.normal;
			}
		}
		
		// Normals are summed only for rays that hit, so misses simply leave a corner out of the
		// average.
		up.Normalize();
		mResultantUp = up;
	}
}
