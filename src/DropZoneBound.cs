/*
 * Builds a drop-zone outline from the polyline's positions by raycasting each one down onto the
 * mRaySurface layers and raising the hit 10 units. The result is kept as 3D points for an optional
 * scrolling VectorLine and as XZ points for containment tests. IsWithinZone checks a position
 * against that XZ polygon, and ClosestPtGet snaps a point onto the outline near its closest
 * vertex. The point arrays are only filled in Start.
 */
using UnityEngine;
using Vectrosity;
using System;

public class DropZoneBound : MonoBehaviour {
	[SerializeField]
	private LayerMask mRaySurface = 0;	
	[SerializeField]
	private Material mLineMat = null;
	[SerializeField]
	private Camera mCamLine = null;
	[SerializeField]
	private Color mColor = Color.green;
	[SerializeField]
	private PolyLine mPolyLine = null;	
	[SerializeField]
	private Transform mLookTarget = null;

	[SerializeField]
	private bool mShowLine = false;
	
	private VectorLine mLine;	
	private Vector3[] mRayPts;
	private Vector3[] mPts;
	private Vector2[] mPts2D;
	private Transform mTrans;

	/// <summary>
	/// Hides the component's own transform with the value cached in Awake; it is null until Awake
	/// has run.
	/// </summary>
	public Transform transform {
		get {
			return mTrans;
		}
	}

	public Vector3 lookTarget {
		get {
			return mLookTarget.position;
		}
	}

	/// <summary>
	/// Stores the colour for the line built in Start and recolours an existing line at once.
	/// </summary>
	public Color lineColor {
		set {
			if(mLine != null)
				mLine.SetColor(value);
			mColor = value;
		}
	}

	void Awake() {
		mTrans = GetComponent<Transform>();
	}
	
	// Use this for initialization
	void Start () {
		PointSetupPolyLine();

		//convert distance to pixel to units
		float pixelWidth = Util.WorldUnitsToPixel(15, mCamLine, mTrans.position);
		if(mShowLine) {
			mLine = new VectorLine("LineDropZone", mPts, mColor, mLineMat, pixelWidth, LineType.Continuous, Joins.Fill);
			mLine.textureScale = 1;
			VectorLine.SetCamera3D(mCamLine);
			mLine.Draw3D();
		}
	}
	
	private void PointSetupPolyLine() {
		mRayPts = mPolyLine.positions;
		mPts = new Vector3[mRayPts.Length];
		mPts2D = new Vector2[mRayPts.Length];
		// A position whose ray hits nothing keeps the default zero vector and still becomes a
		// corner of the containment polygon.
		for(int cnt = 0; cnt < mRayPts.Length; ++cnt) { //construct 3d pts off terrain
			Ray ray = new Ray(mRayPts[cnt], Vector3.down);
			RaycastHit rH;
			if(Physics.Raycast(ray, out rH, float.PositiveInfinity, mRaySurface)) {
				Vector3 pt = rH.point; pt.y += 10;
				mPts[cnt] = pt;
				mPts2D[cnt] = new Vector2(pt.x, pt.z);
			}
		}
	}
	
	public bool IsWithinZone(Transform target) {
		if(target == null) return false;
		return IsWithinZone(target.position);
	}

	public bool IsWithinZone(Vector3 pos) {
		Vector2 pos2D = new Vector2(pos.x, pos.z);
		return Activate.Unity.Util.Math.IsPointInPolygon(mPts2D, pos2D);
	}
	
	public Vector3 ClosestPtGet(Vector3 pt) {
		Vector3[] pts = mPolyLine.positions;
		int idxRecord = 0;
		float minLength = float.PositiveInfinity;
		int lastIdx = pts.Length - 1;
		// Vertices are compared by squared distance, up to but not including the last index.
		for(int cnt = 0; cnt < lastIdx; ++cnt) {
			float length = (pts[cnt] - pt).sqrMagnitude;
			
			if(length < minLength) {
				idxRecord = cnt;
				minLength = length;
			}
		}
		print ("CLOSEST IDX:" + idxRecord + " L:" + pts.Length);
		
		Vector3 closest = pts[idxRecord];
		// Neighbours wrap around: with 5 positions (lastIdx 4), closest index 3 gives next 0 and
		// prev 2, and index 0 gives next 1 and prev 3.
		int idxNext = idxRecord >= lastIdx - 1 ? 0 : idxRecord + 1;
		int idxPrev = idxRecord <= 0 ? lastIdx - 1 : idxRecord - 1;
		bool oppositeA, oppositeB;
		Vector3 vecA = ProjectBtoA(closest, pts[idxNext], pt, out oppositeA);
		Vector3 vecB = ProjectBtoA(closest, pts[idxPrev], pt, out oppositeB);
		
		// The point slides along whichever neighbouring edge it projects forward onto; if it
		// projects forward onto both or neither, it stays on the vertex.
		Vector3 dir = oppositeA ?  vecB : vecA;
		if(oppositeA == oppositeB) {
			dir = Vector3.zero;
		}
		
		closest += dir;
		
		return closest;
	}

	/// <summary>
	/// Returns the part of ptB - startPt lying along the unit direction from startPt to ptA;
	/// isOppositeDir is set when that length is zero or negative.
	/// </summary>
	private Vector3 ProjectBtoA(Vector3 startPt, Vector3 ptA, Vector3 ptB, out bool isOppositeDir) {			
		Vector3 projectTarget = ptA - startPt; projectTarget.Normalize();

		Vector3 projectMe = ptB - startPt; 
		float dot = Vector3.Dot(projectMe, projectTarget);
		
		isOppositeDir = dot <= 0;
		return projectTarget * dot;
	}
	
	// Update is called once per frame
	void LateUpdate () {		
		if(mShowLine) {
			VectorLine.SetCamera3D(mCamLine);
			mLine.textureOffset = Time.time * 5;
		}
	}
}
