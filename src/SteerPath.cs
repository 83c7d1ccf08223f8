/*
 * Stores a polyline of points along with each segment's length, their sum and the closing segment
 * from the last point back to the first. From these it answers how far along the path a point or
 * index lies, either in world units or as a 0..1 fraction, with or without the closing segment
 * counted. It also offers proximity tests that tell a steering caller whether to stay on the
 * current segment. Every constructor and the paths setter rebuild the distance cache, and at least
 * one point is required.
 */
using UnityEngine;

public class SteerPath {

	Vector3[] mPts = null;
	float[] mDistances = null;
	float mDistanceTotal = 0;
	float mDistanceWrap = 0;
	Color mDebugColor = Color.green;

	public SteerPath(Vector3 []pts) {
		mPts = pts;
		// One slot per point; the last slot is never written and stays 0.
		mDistances = new float[mPts.Length];
		DistanceCalculate();
	}
	
	public SteerPath(Transform []pts) {
		mPts = new Vector3[pts.Length];
		for(int i = 0; i < pts.Length; ++i) {
			mPts[i] = pts[i].position;
		}
		mDistances = new float[mPts.Length];
		DistanceCalculate();
	}

	public Vector3[] paths {
		get { return mPts; }
		set {
			mPts = value;
			mDistances = new float[mPts.Length];
			mDistanceTotal = 0;
			DistanceCalculate();
		}
	}

	public float totalLength {
		get { return mDistanceTotal; }
	}

	public float totalLengthWrap {
		get { return mDistanceTotal + mDistanceWrap; }
	}
	
	public Vector3 lastPt {
		get { return mPts[mPts.Length-1]; }
	}

	public Color debugColor {
		set { mDebugColor = value; }
	}
	
	/// <summary>
	/// Adds onto mDistanceTotal, so the total must be cleared before each run.
	/// </summary>
	void DistanceCalculate() {
		// For points (0,0,0), (3,0,0) and (3,4,0) this gives segment lengths 3 and 4 and a total
		// of 7, and the wrap segment back to the first point is 5.
		for(int i = 0; i < mPts.Length - 1; ++i) {
			mDistances[i] = Vector3.Distance(mPts[i], mPts[i+1]);
			mDistanceTotal += mDistances[i];
		}
		mDistanceWrap = Vector3.Distance(mPts[mPts.Length-1], mPts[0]);
	}

	public float DistanceGet(int curIdx) {
		// Sums the lengths of the segments before curIdx; with the example points, index 2 gives
		// 7.
		float distance = 0;
		for(int i = 0; i < curIdx; ++i) {
			distance += mDistances[i];
		}
		return distance;
	}

	public float Distance01Get(int curIdx, bool loop) {
		// With the example points, index 2 gives 7/12 when looping and 7/7 when not.
		var total = loop ? mDistanceTotal + mDistanceWrap : mDistanceTotal;
		var distance = DistanceGet(curIdx);
		return distance / total;
	}
	
	public float DistanceGet(int curIdx, Vector3 curPos) {
		// Distance to the start of segment curIdx, plus the signed length of curPos's projection
		// along that segment.
		var distance = DistanceGet(curIdx);

		int nextIdx = Util.IncrementWrap(curIdx, mPts.Length - 1);
		var p1 = mPts[curIdx];
		var p2 = mPts[nextIdx];
		var approximated = p2 - p1;
		
		var normalPt = Activate.Unity.Util.Vector.VectorNormalPtGet(curPos, p1, p2, -1f);

		var projection = approximated.normalized;
		// The dot product is the signed distance along the segment direction; for p1 at the
		// origin, p2 at (3,0,0) and a projected point at (1,0,0), it is 1.
		float dot = Vector3.Dot(projection, normalPt - p1);

		var withSign = projection * dot;
		if(dot > 0) {
			distance += withSign.magnitude;
		} else {
			distance -= withSign.magnitude;
		}

		// A point behind the first path point would give a negative distance, so it is clamped to
		// 0.
		if(distance < 0) {
			distance = 0;
		}

		return distance;
	}
	
	public float Distance01Get(int curIdx, Vector3 curPos, bool loop) {
		var distance = DistanceGet(curIdx, curPos);
		
		var total = loop ? mDistanceTotal + mDistanceWrap : mDistanceTotal;
		var distance01 = distance / total;

		return distance01;
	}

	public float Distance01Get(Vector3 curPos, bool loop) {
		int curIdx = GetClosestPath(curPos, loop);
		return Distance01Get(curIdx, curPos, loop);
	}

	public int GetClosestPath(Vector3 curPos, bool loop) {
		return PathUtil.GetClosestPath(mPts, curPos, loop);
	}

	public bool IsPathIdxInRangeParallel(int curIdx, Vector3 normalPoint) {
		int nextIdx = Util.IncrementWrap(curIdx, mPts.Length - 1);
		Vector3 cur = mPts[curIdx];
		Vector3 nextPos = mPts[nextIdx];
		
		var direction = cur - nextPos;
		var posRelatedTo = normalPoint - nextPos;
		float dot = Vector3.Dot(posRelatedTo, direction);
		// True while normalPoint lies on the curIdx side of the next point along the segment,
		// meaning it has not yet passed the segment's end.
		bool phase = dot > 0;

		return phase;
	}
	
	public bool IsPathIdxInRangeNxtPath(int curIdx, Vector3 futurePos, float threshold) {
		
		int nextIdx = Util.IncrementWrap(curIdx, mPts.Length - 1);
		int nextNextIdx = Util.IncrementWrap(nextIdx, mPts.Length - 1);
		
		Vector3 nxtStart = mPts[nextIdx];
		Vector3 nxtEnd = mPts[nextNextIdx];

		var projected = Activate.Unity.Util.Vector.VectorNormalPtGet(futurePos, nxtStart, nxtEnd, threshold);
		var distance = (futurePos - projected).sqrMagnitude;

		// Squared lengths are compared, which avoids a square root; this returns false when
		// futurePos is within threshold of the point computed on the following segment.
		if( distance <= (threshold*threshold) ) {
			return false;
		}
		
		return true;
	}

	//return true if range, false if not in range
	public bool IsPathIdxInRange(int curIdx, Vector3 normalPos, float radius) {
		int nextIdx = Util.IncrementWrap(curIdx, mPts.Length - 1);
		Vector3 nextPos = mPts[nextIdx];
		
		float distance = (nextPos - normalPos).sqrMagnitude;
		// Returns false once normalPos is within radius of the segment's end point.
		if(distance <= (radius*radius)) {
			return false;
		}

		return true;
	}

	public void DebugDraw(float radius) {
		Gizmos.color = mDebugColor;
		// Draws a sphere at every point and a line between neighbours; the closing segment is not
		// drawn, and this must run where Gizmos drawing is allowed.
		for(int i = 0; i < mPts.Length; ++i) {
			Gizmos.DrawSphere(mPts[i], radius);
			if(i < mPts.Length - 1) {
				Gizmos.DrawLine(mPts[i], mPts[i+1]);
			}
		}		
	}

}
