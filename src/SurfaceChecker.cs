/*
 * Tests whether the ground under a target object is flat enough to place it, using a grid of
 * downward raycasts spread over the target's collider bounds in its local space. TransformSet
 * measures the bounds and grid spacing once per new target. Eval then runs on enable, disable and
 * every frame, walking rows inward from both z edges and, within each row, columns inward from
 * both x edges. Within a row, each hit height is compared with the one before it, and a jump above
 * the tolerance marks the spot unplaceable. The placeable event fires only when the result
 * changes.
 */
using UnityEngine;
using System;

public class SurfaceChecker : MonoBehaviour
{
	[SerializeField]
	LayerMask mLayerSurface;

	[SerializeField] 
	LayerMask mLayerIntersect;
	
	[SerializeField]
	int mSegmentsHorizontal = 6;
	
	[SerializeField]
	int mSegmentsVectical = 4;
	
	[SerializeField]
	float mHTolerance = 0.05f;

	[SerializeField]
	float mRayStartY;

	float mStepX = 1f;
	float mStepZ= 1f;

	float mRayDistPrev;
	/// <summary>
	/// Ray distance of the previous hit in the current row; −1 means no hit yet in this row.
	/// </summary>
	Transform mTransTarget;

	Vector3 mCenterLocal = Vector3.zero;

	float mStartX;
	float mStartZ;

	public event Action<bool> mOnPlaceable;

	bool mPlaceable;
	public bool placeable { get { return mPlaceable; } }

    Bounds mBounds;
	void Vector3InvScale(ref Vector3 pos, Vector3 scale) {
		pos.x /= scale.x;
		pos.y /= scale.y;
		pos.z /= scale.z;
	}
	
    public void TransformSet(Transform curT) {
        // Setting the same transform again returns early, so a target whose collider or scale has
        // changed is not measured again.
        if(mTransTarget == curT) return;

        mTransTarget = curT;

        var rotPrev = mTransTarget.rotation;
        // Rotation is cleared while reading the bounds so the world-aligned bounds match the
        // target's own axes, and the local centre is taken in that pose.
        mTransTarget.rotation = Quaternion.identity;

        var bound = mTransTarget.GetComponentInChildren<Collider>().bounds;
        mBounds = bound;

        mCenterLocal = mTransTarget.InverseTransformPoint( bound.center );

        mTransTarget.rotation = rotPrev;

        Vector3 extents = mBounds.extents;
        // Dividing by lossyScale turns world-sized extents into local units, because the grid
        // points are later passed through TransformPoint.
        Vector3InvScale(ref extents, mTransTarget.lossyScale);
        Vector3 size = mBounds.size;
        Vector3InvScale(ref size, mTransTarget.lossyScale);
        this.mStepX = size.x / mSegmentsHorizontal;
        this.mStepZ = size.z / mSegmentsVectical;

        int count = Mathf.CeilToInt( extents.x / this.mStepX );
        // Grid spacing and start: a 3-unit width with 6 segments gives a step of 0.5, and extents
        // of 1.5 give 3 steps, so columns start 1.5 from the centre.
        mStartX = count * this.mStepX;

        count = Mathf.CeilToInt( extents.z / this.mStepZ );
        mStartZ = count * this.mStepZ;

        // A start height of 0 is replaced by the target's local height, so the rays begin above
        // the object.
        if(this.mRayStartY == 0) {
            this.mRayStartY = size.y;
        }
    }

	void OnEnable() {
		Eval();
	}
	void OnDisable() {
		Eval();
	}
	
	void Update() {
		Eval();
	}
	
	void Eval() {
        if(mTransTarget == null) return;

		Vector3 startPos = new Vector3( mStartX, this.mRayStartY, mStartZ );

		Vector3 topLeft = startPos;
		Vector3 topRight = topLeft;
		topRight.z = -topLeft.z;

		topLeft.z += mCenterLocal.z;
		topRight.z += mCenterLocal.z;

		bool placeable = true;
		if(placeable) {
			float remain = topLeft.z - mCenterLocal.z;
			// The loop test sees the offset from the previous pass; with a start of 1 and a step
			// of 0.5, rows are cast at ±1, ±0.5 and 0 (twice), and then one last left-only row at
			// −0.5.
			while(remain >= 0) {
				remain = topLeft.z - mCenterLocal.z;
				// Each row starts with no reference height, so heights are compared only within a
				// row.
				mRayDistPrev = -1;
				if( RayHorizontal(topLeft) == false ) {
					placeable = false;
					break;
				}
				if( remain >= 0 ) {
					if( RayHorizontal(topRight) == false ) {
						placeable = false;
						break;
					}
				}

				topLeft.z -= this.mStepZ;
				topRight.z += this.mStepZ;

			}
		}
		
		// mPlaceable starts false, so the first flat result raises the event with true.
		if(placeable != mPlaceable) {
			mPlaceable = placeable;
			if(mOnPlaceable != null) 
				mOnPlaceable(mPlaceable);
		}
	}
	
	bool RayHorizontal(Vector3 rowPt) {
		Vector3 leftPt = rowPt;
		Vector3 rightPt = rowPt;
		// Columns mirror across the centre in x the same way rows do in z, including the same
		// final left-only pass.
		rightPt.x = -leftPt.x;
		
		leftPt.x += mCenterLocal.x;
		rightPt.x += mCenterLocal.x;

		float remain = leftPt.x - mCenterLocal.x;
		while(remain >= 0) {
			
			remain = leftPt.x - mCenterLocal.x;
			
			var leftPoint = mTransTarget.TransformPoint(leftPt);
			if( RayChk(leftPoint) == false ) {
				return false;
			}
			if( remain >= 0 ) {
				var rightPoint = mTransTarget.TransformPoint(rightPt);
				if( RayChk(rightPoint) == false ) {
					return false;
				}
			}
			
			leftPt.x -= this.mStepX;
			rightPt.x += this.mStepX;
			
		}

		return true;
	}
	
	bool RayChk(Vector3 startPtWorld) {
		RaycastHit hit;
		Ray ray = new Ray(startPtWorld, Vector3.down);

		if(Physics.Raycast(ray, out hit, Mathf.Infinity, mLayerSurface.value))
		{
			bool uneven = false;

			var distance = Mathf.Abs(hit.point.y - ray.origin.y);
			var deltaDistance = Mathf.Abs(distance - mRayDistPrev);
			// The first hit of a row only sets the reference height and is never judged uneven.
			if(mRayDistPrev != -1) {
				if(deltaDistance > mHTolerance) {
					uneven = true;						
				}
			}

			Debug.DrawLine(ray.origin, hit.point, uneven ? Color.red : Color.green );

			mRayDistPrev = distance; 
			
			if(uneven) {
				return false;
			}
		}
		// A ray that hits nothing counts as acceptable and leaves the reference height unchanged.
		return true;
	}
}
