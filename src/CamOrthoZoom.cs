using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CamOrthoZoom : MonoBehaviour
{
    [SerializeField]
    float mLerpSpd = 10;

    [SerializeField]
    float mOrthoMin = 25;

    [SerializeField]
    float mOrthoMax = 50;

    [SerializeField]
    float mBoundMultiplier = 1f;

    Camera mCam;
    Bounds mBounds;
    Matrix4x4 mBoundMtx;
    Transform mTrans;
    float mTargetOrtho;
    Vector2 mTargetOrigin;
    Vector3 mPanDestination;
    Vector3 mOriPos;

    void Awake()
    {
        mCam = GetComponent<Camera>();
        mTrans = mCam.GetComponent<Transform>();
        // Reset reads mOriPos before it is assigned, so the pan destination it sets is overwritten
        // a few lines below.
        Reset();

        // Force initial orthographic size into range
        mCam.orthographicSize = mTargetOrtho;

        // Calculate bounds given max/min orthographic size in aspect ratio
        float fVertBounds = (mCam.orthographicSize * 2) * mBoundMultiplier;
        // Bounds are sized from mOrthoMax (set by Reset), so at maximum zoom the clamp range
        // collapses to a single point and no panning is possible.
        mBounds = new Bounds( Vector3.zero, new Vector3(mCam.aspect * fVertBounds, fVertBounds, 0f));
        // The bounds frame is fixed at the camera's starting transform, so later clamping happens
        // relative to that pose rather than the moving camera.
        mBoundMtx = mTrans.localToWorldMatrix;
        mOriPos = mTrans.position;
        mPanDestination = mOriPos;
    }

    public void Reset()
    {
        mTargetOrtho = mOrthoMax;
        mPanDestination = mOriPos;
    }

    /// <summary>
    /// One full unit of normalized delta pans by one whole view height or width in world units.
    /// </summary>
    public void PanUpdate(Vector2 deltaPanNormalized) // normalized = [0,1]
    {
        // Determine world space conversions from screen space
        Rect camRect = mCam.rect;
        // Dividing by the viewport rect size scales the pan when the camera renders to only part
        // of the screen, e.g. a half-height rect doubles the world distance.
        float worldToPanHeight = (mCam.orthographicSize * 2) / camRect.height;
        float worldToPanWidth = worldToPanHeight * mCam.aspect / camRect.width;
        
        // Convert normalized pan into distance (world-space)
        Vector3 panDistance = new Vector3(deltaPanNormalized.x * worldToPanWidth, deltaPanNormalized.y * worldToPanHeight, 0);

        // Set up this position as our new "target" for the camera to slide towards
        mPanDestination += panDistance;
    }

    /// <summary>
    /// deltaScale is subtracted, so a positive value zooms in; origin is a viewport point the zoom
    /// stays anchored on.
    /// </summary>
    public void TranslateScaleUpdate(float deltaScale, Vector2 origin)
    {
        float oMin = 0;
        float oMax = 1;
        float oRange = oMax - oMin;

        // "translate", or convert origin from normalized space to range defined by oMin/oMax
        origin.x = oMin + (origin.x * oRange);
        origin.y = oMin + (origin.y * oRange);

        mTargetOrtho -= deltaScale;
        // Clamp ortho to [min, max]
        mTargetOrtho = Mathf.Clamp(mTargetOrtho, mOrthoMin, mOrthoMax);
       mTargetOrigin = origin;
    }

    void LateUpdate()
    {
        // Check if orthographic or position updates are necessary
        bool needsUpdate = false;
        float orthoDif = Mathf.Abs(mCam.orthographicSize - mTargetOrtho);
        float posDif = (mTrans.position - mPanDestination).sqrMagnitude;

        // The lerp factor is deltaTime times speed; at 60 fps and speed 10 it closes about a sixth
        // of the gap each frame.
        float dt = Time.deltaTime * mLerpSpd;
        if (orthoDif > 0.001f)
        {
            Vector3 oriPos = mTrans.position;
            // Calculate next lerp stage for zoom spd
            float lerpNextOrtho = Mathf.Lerp(mCam.orthographicSize, mTargetOrtho, dt);

            // Update zoom
            ZoomTargetUpdate(mTargetOrigin, lerpNextOrtho);

            // Zooming about a point moves the camera, so the same offset is added to the pan
            // target to stop the pan from undoing it.
            Vector3 deltaZoom = mTrans.position - oriPos;
            mPanDestination += deltaZoom; // additional delta, because zoom also affects pan destination

            needsUpdate = true;
        }

        // OW pan
        if( posDif > 0.0001f )
        {
            // Slerp the new position towards our destination position
            mTrans.position = Vector3.Lerp(mTrans.position, mPanDestination, dt);
            needsUpdate = true;
        }

        if (needsUpdate)
        {
            // Clamp translation/zoom to bounds
            mPanDestination = ClampPosToBounds(mPanDestination);
            // Both the destination and the current position are clamped so the camera cannot drift
            // back out of bounds next frame.
            mTrans.position = ClampPosToBounds(mTrans.position);
        }
    }

    Vector3 ClampPosToBounds(Vector3 pos)
    {
        // Convert to bounds space (translate/rotate)
        Vector3 posBoundSpace = mBoundMtx.inverse.MultiplyPoint(pos);

        // The half view size is taken off each side so the whole view, not just its centre, stays
        // inside the bounds.
        float vertExtent = mCam.orthographicSize;
        float horzExtent = vertExtent * mCam.aspect;
        Vector3 boundMin = mBounds.min;
        Vector3 boundMax = mBounds.max;
        posBoundSpace.x = Mathf.Clamp(posBoundSpace.x, boundMin.x + horzExtent, boundMax.x - horzExtent);
        posBoundSpace.y = Mathf.Clamp(posBoundSpace.y, boundMin.y + vertExtent, boundMax.y - vertExtent);
        // Depth is flattened to the plane of the starting pose, so any z offset in bounds space is
        // dropped.
        posBoundSpace.z = 0;
        
        // Return to world space (translate/rotate)
        Vector3 posWorldSpace = mBoundMtx.MultiplyPoint( posBoundSpace );
        return posWorldSpace;
    }

    // Source: http://answers.unity3d.com/questions/349297/zooming-into-mouse-cursor-with-orthographic-camera.html
    void ZoomTargetUpdate(Vector2 target, float orthoSz)
    {
        // Store the current zoom target in terms of screen space
        Vector3 worldTarget = mCam.ViewportToWorldPoint(target);

        // Calculate a vector back to the cameras current worl space position
        Vector3 change = worldTarget - mTrans.position;

        // Apply the translation back to the camera's current position to move towards target
        mTrans.Translate(change, Space.World);

        // Assign new orthographic size
        mCam.orthographicSize = orthoSz;

        // Offset the camera so that the target remains the same....
        // Calculate a new cam target based on the new orthogonal viewport
        worldTarget = mCam.ViewportToWorldPoint(target);

        // Calculate the change back to the old target from the new target NEW - OLD...
        change = worldTarget - mTrans.position;

        // Reverse the translation back, thereby keeping the screen in the same position and the camera scaled in!
        mTrans.Translate(-change, Space.World);
    }
}
