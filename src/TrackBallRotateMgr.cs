/*
 * Turns touch input into trackball rotations for the TrackBallRotate items under this object. A
 * touch picks the item under the finger through the listed cameras and decides the rotation mode.
 * Each later input step converts the screen movement into a rotation delta for that item. In
 * pivot-local mode the delta follows the finger around the item on a plane facing the z axis;
 * otherwise it is built straight from the screen delta. The picked camera and item stay until the
 * next touch begins.
 */
using UnityEngine;

using Activate.Unity.Util;

/// <summary>
/// behavior tuning of rotation
/// </summary>
public class TrackBallRotateMgr : MonoBehaviour
{
    //********************************************************************************
    // PROPERTYS:
    //********************************************************************************
    public bool pivotLocal{set{mPivotLocal = value;}}

    //********************************************************************************
    // VARS:
    //********************************************************************************
    [SerializeField]LayerMask   mLayerItm;

    /// <summary>
    /// True selects the plane-based trackball delta, false the screen-delta rotation. PivotEval
    /// overwrites it on each touch that picks an item.
    /// </summary>
    [SerializeField]bool        mPivotLocal     = false;

    [SerializeField]LayerMask   mLayerRef;

    [System.Serializable]
    class CamRef
    {
        [SerializeField]Camera      mCam;
        Transform   mTrans;
        public Transform transform{get{return mTrans;}}
        public Camera cam{get{return mCam;}}
        public void Init(){ mTrans    = mCam.GetComponent<Transform>();}
    }
    /// <summary>
    /// Tried in order when picking; each entry needs a camera, since Init reads it in Awake.
    /// </summary>
    [SerializeField]CamRef[]    mCams;

    TrackBallRotate[]   mItms;

    TrackBallRotate     mItmCur;

    CamRef              mCamRefCur;
    /// <summary>
    /// Directions from the item to the touch point, used only in pivot-local mode to measure
    /// rotation between input steps.
    /// </summary>
    Vector3             mDirCur, mDirPrev;


    //********************************************************************************
    // FUNCS:
    //********************************************************************************
    //--------------------------------------------------------------------------------
	void Awake()
    {
        //with child objects
        mItms = GetComponentsInChildren<TrackBallRotate>();
        for(int ii = 0; ii < mCams.Length; ++ii) mCams[ii].Init();
    }

    //--------------------------------------------------------------------------------
    public void InputProcess(InputContext<RTSInputContext> input)
    {
        Vector3 scrnPos = input.scrnPosCur;

        switch(input.curContext)
        {
 	    case RTSInputContext.TOUCH_BEGIN:
            // Both directions start at back, so the DeltaRotGet call below has a defined previous
            // direction.
            mDirCur = Vector3.back;
            mDirPrev = Vector3.back;
            TargetGet(scrnPos);
            PivotEval(scrnPos);

            if(mItmCur != null)
            {
                // The result is discarded. In pivot-local mode the call stores the touch point's
                // direction as mDirPrev, so the first drag delta is measured from where the touch
                // began.
                Quaternion rotTmp   = DeltaRotGet(scrnPos,mItmCur.transform.position,input.deltaMove);
                mItmCur.TouchBegin();
            }
            break;
 	    case RTSInputContext.DRAG_BEGIN:
            if(mItmCur != null)
            {
                Quaternion rotTmp   = DeltaRotGet(scrnPos,mItmCur.transform.position,input.deltaMove);
                mItmCur.DragBegin(rotTmp);
            }
            break;
 	    case RTSInputContext.DRAG:
            if(mItmCur != null)
            {
                Quaternion rotTmp   = DeltaRotGet(scrnPos,mItmCur.transform.position,input.deltaMove);
                mItmCur.Drag(rotTmp);
            }
            break;
 	    case RTSInputContext.DROP:
            if(mItmCur != null)
            {
                Quaternion rotTmp   = DeltaRotGet(scrnPos,mItmCur.transform.position,input.deltaMove);
                mItmCur.DragEnd(rotTmp);
            }
            break;

 	    case RTSInputContext.SWIPE_RELEASE:
            if(mItmCur != null)
            {
                Vector2 deltaTmp = input.deltaMove.normalized;
                float d1    = Mathf.Abs(Vector2.Dot(deltaTmp,Vector2.up));
                float d2    = Mathf.Abs(Vector2.Dot(deltaTmp,Vector2.left));
                // A dot above 0.99 means the swipe lies within about 8 degrees of vertical or
                // horizontal. Such swipes switch to the screen-delta rotation, which stays in
                // effect until the next touch.
                if(d1 > 0.99f || d2 > 0.99f)
                {
                    mPivotLocal     = false;
                }

                Quaternion  rotTmp= DeltaRotGet(scrnPos,mItmCur.transform.position,input.deltaMove);
                // The swipe speed, not the delta, sets the inertia angle in TrackBallRotate.
                mItmCur.SwipeRelease(rotTmp, input.swipeVel.magnitude);
            }
            break;
        }
    }
    //--------------------------------------------------------------------------------
    void    TargetGet(Vector3 scrnPos)
    {
        mCamRefCur  = null;
        // Cleared first, so a miss leaves no item selected and input is ignored until the next
        // touch.
        mItmCur	   = null;

        RaycastHit hit;
        Ray ray = mCams[0].cam.ScreenPointToRay(scrnPos);

        for(int ii = 0; ii < mCams.Length; ++ii)
        {
            // The first camera that reports a hit ends the search, even when the hit object
            // carries no TrackBallRotate; nothing is then selected.
            if ( UtilPhysics.RaycastHitEvalViewPort(mCams[ii].cam,scrnPos,mLayerItm.value,out hit) == true )
            {
                mItmCur	    = hit.transform.GetComponentInChildren<TrackBallRotate>();
                if(mItmCur	!= null)
                {
                    // The camera is kept only together with an item, so DeltaRotGet always has a
                    // camera when InputProcess reaches it.
                    mCamRefCur	= mCams[ii];
                }
                return;
            }
        }

    }

    //--------------------------------------------------------------------------------
    public void PivotEval(Vector3 scrnPos)
    {
        if(mCamRefCur == null){return;}

        Ray ray = mCamRefCur.cam.ScreenPointToRay(scrnPos);

        RaycastHit hit;
        // Pivot-local mode applies only when the touch ray hits something on mLayerRef.
        mPivotLocal = Physics.Raycast(ray, out hit, float.PositiveInfinity, mLayerRef.value);
	}



    //--------------------------------------------------------------------------------
    Quaternion DeltaRotGet(Vector3 scrnPos, Vector3 targetPos, Vector2 scrnDelta)
    {
        Quaternion  rot     = Quaternion.identity;

        Transform   camTmp  = mCamRefCur.transform;


        // fixed dist plane for drag and rotation
        Plane plane     = new Plane(Vector3.back, targetPos);

        // The plane passes through the item with normal Vector3.back, making it the world plane at
        // the item's z.
        if(mPivotLocal == true)
        {
            //TB target point should be contact point with swipe line
            Vector3 pivot   = targetPos;

            // trackball trace with mouse position
            Ray ray         = mCamRefCur.cam.ScreenPointToRay(scrnPos);
            float    dist;
            plane.Raycast(ray, out dist);
            // Taking 75% of the distance puts the point between the camera and the plane. For
            // example, with the camera 10 units straight in front of the plane, the point sits 7.5
            // units along the ray and 2.5 units before the plane, so the item-to-point direction
            // has a depth part that swings as the finger moves.
            Vector3 posTmp = ray.GetPoint(dist * 0.75f);

            Debug.DrawLine(camTmp.position, posTmp);

            mDirCur = posTmp - pivot;
            // The delta is the rotation carrying the last step's direction onto this one, so the
            // item turns by the arc the finger sweeps around it.
            rot     = Quaternion.FromToRotation(mDirPrev, mDirCur);

            mDirPrev    = mDirCur;
        }
        else
        {
            // Each unit of screen delta gives 180 degrees. For example, a delta of (0.1, 0.05)
            // gives Euler(9, -18, 0): vertical moves tilt about x and horizontal moves turn about
            // y.
            rot     = Quaternion.Euler(scrnDelta.y * 180, -scrnDelta.x * 180, 0);
        }

        return rot;
    }
}
