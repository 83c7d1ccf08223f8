/*
 * Keeps a set of renderers framed by moving the camera each frame, and in orthographic mode by
 * also resizing it, toward values taken from their combined bounds. The combined bounds are
 * treated as a sphere of radius extents.magnitude. Perspective mode backs the camera off along its
 * own back direction until that sphere fits the vertical field of view. Orthographic mode sets the
 * view size to that radius and sits a fixed distance behind the center. Gizmos draw the same
 * spheres, and moves use Lerp with deltaTime times mLerpSpeed, so a factor of 1 or more jumps
 * straight to the goal.
 */
using UnityEngine;
public class CamFOV : MonoBehaviour
{
    public Renderer[] mObjs;
    public float mDistanceOffset;
    private Camera mCam;
    private Transform mTransform;
    private float mCurBack;
    public float mLerpSpeed = 2;
    public bool mShowBounds = true;
    public float mBackDist = 10;
    Vector3 mCurPos = Vector3.zero;

    public Renderer[] objects
    {
        set { mObjs = value; }
    }

    void Awake()
    {
        mCam = GetComponent<Camera>();
        mTransform = GetComponent<Transform>();
    }

    void UpdateXX()
    {
        float maxScaleX = 0;
        float maxScaleY = 0;
        // get the max bounds (screen space)
        for (int i = 0; i < mObjs.Length; i++)
        {
            Bounds bound = mObjs[i].transform.GetComponent<Renderer>().bounds;
            Vector3 pos = mObjs[i].transform.position;
            float x = Mathf.Abs(pos.x) + bound.size.x;
            float y = Mathf.Abs(pos.z) + bound.size.z;
            if (x > maxScaleX) maxScaleX = x;
            if (y > maxScaleY) maxScaleY = y;
        }

        // get cam bounds and distance
        float halfFOVy = mCam.fieldOfView * Mathf.Deg2Rad * 0.5f;
        float fOVx = Mathf.Atan(Mathf.Tan(halfFOVy) * mCam.aspect);

        float distOver = maxScaleY / Mathf.Tan(halfFOVy);
        float distOverX = maxScaleX / Mathf.Tan(fOVx);

        mCurBack = Mathf.Lerp(mCurBack, Mathf.Max(distOverX, distOver) + mDistanceOffset, Time.smoothDeltaTime * mLerpSpeed);
        mTransform.position = mTransform.TransformDirection(Vector3.back * mCurBack);
    }

    public static Vector2 FrustrumExtentsGet(Camera cam, float distance)
    {
        // Half height at a distance is distance times tan(FOV/2); e.g. distance 10 and FOV 60 give
        // about 5.77, and the width follows from the aspect.
        float halfH = distance * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
        float halfW = halfH * cam.aspect;
        return new Vector2(halfW, halfH);
    }

    public static Vector2 FrustrumSizeGet(Camera cam, float distance)
    {
        return FrustrumExtentsGet(cam, distance) * 2;
    }

    void Update()
    {
        if (mCam.orthographic)
        {
            UpdateOrthogonal();
            return;
        }

        UpdatePerspective();
    }

    void UpdateOrthogonal()
    {
        if (mObjs == null || mObjs.Length <= 0)
        {
            return;
        }

        Bounds bounds = CalculateBounds();
        // CalculateBounds returns default bounds for an empty list; a combined bounds of zero size
        // at the origin equals it too and is skipped.
        if (bounds.Equals(default(Bounds)))
            return;

        mCurPos = bounds.center;
        float time = Time.deltaTime * mLerpSpeed;
        // Orthographic size is half the view height, so the sphere radius plus offset keeps the
        // whole sphere inside the view vertically.
        mCam.orthographicSize = Mathf.Lerp(mCam.orthographicSize, bounds.extents.magnitude + mDistanceOffset, time);

        // shift back from center point
        mCurPos += mTransform.TransformDirection(Vector3.back * mBackDist);
        mTransform.position = Vector3.Lerp(mTransform.position, mCurPos, time);
    }

    void UpdatePerspective()
    {
        if (mObjs == null || mObjs.Length <= 0)
        {
            return;
        }

        Bounds bounds = mObjs[0].bounds;
        for (int i = 1; i < mObjs.Length; i++)
        {
            Bounds boundNext = mObjs[i].bounds;
            bounds.Encapsulate(boundNext);
        }

        mCurPos = bounds.center;
        // A sphere of radius r just fits the vertical FOV at distance r / sin(FOV/2); e.g. radius
        // 5 and FOV 60 give distance 10.
        float dist = bounds.extents.magnitude / Mathf.Sin(mCam.fieldOfView * Mathf.Deg2Rad * 0.5f) + mDistanceOffset;
        mCurPos += mTransform.TransformDirection(Vector3.back * dist);

        mTransform.position = Vector3.Lerp(mTransform.position, mCurPos, Time.deltaTime * mLerpSpeed);
    }

    delegate void OnBoundSelectCb(Bounds curBound);
    Bounds CalculateBounds(OnBoundSelectCb OnBoundSelect = null)
    {
        if (mObjs == null || mObjs.Length <= 0)
        {
            return new Bounds();
        }

        Bounds bounds = mObjs[0].bounds;
        // The callback sees the first bound and then each later one, so OnDrawGizmos can draw
        // every renderer while the total is built.
        if (OnBoundSelect != null)
            OnBoundSelect(bounds);
        for (int i = 1; i < mObjs.Length; i++)
        {
            Bounds boundNext = mObjs[i].bounds;
            bounds.Encapsulate(boundNext);
            if (OnBoundSelect != null)
                OnBoundSelect(boundNext);
        }

        return bounds;
    }

    void OnDrawGizmos()
    {
        if (!this.enabled || !mShowBounds)
            return;

        // get the bounds
        Bounds bounds = CalculateBounds(OnDrawBound);

        // return if no bound
        if (bounds.Equals(default(Bounds)))
            return;

        // draw the bounds
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere(bounds.center, bounds.extents.magnitude);
    }

    void OnDrawBound(Bounds curBound)
    {
        // draw individual bounds
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(curBound.center, curBound.extents.magnitude);
    }
}
