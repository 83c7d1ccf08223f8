/*
 * Slides this object off one edge of a camera's view over mDur seconds, shaped by an animation
 * curve, then raises OnDone. SlideStart works in camera space to find a point just past the chosen
 * frustum edge at the object's current depth. It turns that move back into world space and starts
 * a coroutine helper that calls OnAnimate with the elapsed time and the start parameters. mBounds
 * adds the half-size needed for the whole object to clear the edge.
 */
using UnityEngine;
using Activate.Unity.Util;
using System;

public class OffScreenSlide : MonoBehaviour
{
    public event Action OnDone;

    public enum SIDE
    {
        LEFT,
        RIGHT,
        UP,
        DOWN
    }

    [SerializeField]
    private Bounds mBounds;

    [SerializeField]
    private float mDur = 1f;
    [SerializeField]
    private AnimationCurve mAnimCurve;
    [SerializeField]
    private Camera mCam;

    Transform mTrans;

    void Awake()
    {
        mTrans = GetComponent<Transform>();
    }

    public void SlideStart(SIDE side)
    {
        Transform cam = mCam.transform;

        float distFromCamera = Vector3.Distance(cam.position, transform.position);
        // Used as the half-width and half-height of the view at the object's distance.
        Vector2 frustFOV = CamFOV.FrustrumExtentsGet(mCam, distFromCamera);

        float invDur = 1.0f / mDur;

        Vector3 slidePos = mTrans.position;

        Vector3 localPos = cam.InverseTransformPoint(mTrans.position);
        
        Vector3 sideEndPos = Vector3.zero;

        switch (side)
        {
        case SIDE.LEFT:
            sideEndPos = new Vector3(
                -(frustFOV.x + mBounds.extents.x), 
                localPos.y, 
                localPos.z);
            break;
        case SIDE.RIGHT:
            sideEndPos = new Vector3(
                frustFOV.x + mBounds.extents.x,
                localPos.y,
                localPos.z);
            break;
        case SIDE.UP:
            sideEndPos = new Vector3(
                localPos.x,
                frustFOV.y + mBounds.extents.y,
                localPos.z);
            break;
        case SIDE.DOWN:
            sideEndPos = new Vector3(
                localPos.x,
                -(frustFOV.y + mBounds.extents.y),
                localPos.z);
            break;
        }

        Vector3 dirNoRot = sideEndPos - localPos;
        Vector3 dir = cam.TransformDirection(dirNoRot);
        float dist = dirNoRot.magnitude;

        slidePos += dir.normalized * dist;

        // Points from the off-screen end back to the start, so in OnAnimate a curve value of 1
        // means the start and 0 means the off-screen point.
        Vector3 movePos = mTrans.position - slidePos;
        StartCoroutine(
            Activate.Unity.Util.UtilCoroutine.ExecuteWithDuration(
                mDur, 
                OnAnimate, 
                invDur, 
                slidePos,
                movePos));
    }

    void OnAnimate(float curT, bool isDone, object[] param)
    {
        // The order matches the extra arguments passed in SlideStart: inverse duration, end point,
        // offset back to the start.
        float invDur = (float)param[0];
        Vector3 endPos = (Vector3)param[1];
        Vector3 animDistPos = (Vector3)param[2];
        // Normalizes elapsed time to 0 to 1, e.g. 0.5 s of a 2 s slide evaluates the curve at
        // 0.25.
        float animT = mAnimCurve.Evaluate(curT * invDur);

        mTrans.position = endPos + animDistPos * animT;

        if (isDone && OnDone != null)
            OnDone();
    }

    void OnDrawGizmos()
    {
        // The box size is turned by the camera's rotation, to match the camera-space bounds.
        Gizmos.DrawWireCube(
            transform.position,
            mCam.transform.TransformVector(mBounds.size));
    }
}
