/*
 * Drives a tilted RTS-style camera that pans, yaws and zooms while keeping the ground point it
 * looks at inside a rectangle centred on the world origin. Pan, Rotate and Zoom only set targets.
 * CamUpdate, called from outside each frame, eases the transform and lens toward those targets in
 * the order pan, zoom, rotate, then runs a single bounds clamp if any of them moved. The current
 * zoom level also scales rotate and zoom input through a shared weight. mOnUpdated fires whenever
 * a step changes the view.
 */
using UnityEngine;

public class CameraPanRotZoomClamp : MonoBehaviour 
{
    /// <summary>
    /// This is a squared distance, so panning stops once the camera is within about 1.41 units of
    /// its destination.
    /// </summary>
    const float PAN_STOP_THRESHOLD_SQR = 2f;

    [SerializeField]
    Vector2 mExtentsInUnits = new Vector2(100, 100);

    [SerializeField]
    int mOrthoSizeMin = 20;

    [SerializeField]
    int mOrthoSizeMax = 60;

    [SerializeField]
    LayerMask mLayerSurface;

    [SerializeField]
    int mFovMin = 15;

    [SerializeField]
    int mFovMax = 90;

    Vector2 mPanMovementCur = Vector2.zero;

    float mRotCamCur;
    /// <summary>
    /// The weight runs from 0.5 at minimum zoom to 1 at maximum zoom. It is recomputed in
    /// UpdateZoom and scales Rotate and, by default, Zoom input.
    /// </summary>
    float mUpdateWeight = 1f;
    float mOrthoSizeCur;
    float mFovCur;

    Vector3 mPanDestination = Vector3.zero;
    float mPanVel = 1f;

    float mCamForwardDistForBoundTarget;
    /// <summary>
    /// It trails mCamForwardDistForBoundTarget, easing toward it in CamUpdate, so the bounds clamp
    /// does not jump when a raycast finds a new ground distance.
    /// </summary>
    float mCamForwardDistForBound; // Actual zoomlerp distance for bound calc
    bool mChkBoundry;


    public event System.Action mOnUpdated;

    Transform mTransform;
    Camera mCam;
    public Transform transform { get { return mTransform;  } }
    public Camera camera { get { return mCam; } }
    public Vector2 areaExtents { get { return mExtentsInUnits; } }
    public float deltaRot { get { return mRotCamCur; } }
    public Vector2 deltaPan { get { return mPanMovementCur; } }
    public float deltaZoom
    {
        get 
        {
            if( mCam.orthographic )
            {
                return Mathf.Abs(mCam.orthographicSize - mOrthoSizeCur);
            }

            return Mathf.Abs(mCam.fieldOfView - mFovCur);
        }
    }

    public float zoomRatioCur
    {
        get
        {
            if (mCam.orthographic)
            {
                return (mCam.orthographicSize - mOrthoSizeMin) / (mOrthoSizeMax - mOrthoSizeMin);
            }

            return (mCam.fieldOfView - mFovMin) / (mFovMax - mFovMin);
        }
    }

    public float zoomCur
    {
        get
        {
            if (mCam.orthographic)
            {
                return mCam.orthographicSize;
            }
            return mCam.fieldOfView;
        }
    }

    public float forwardDistance { get { return mCamForwardDistForBoundTarget; } }

    void Awake()
    {
        mTransform = GetComponent<Transform>();
        mCam = GetComponent<Camera>();
        mCam.transparencySortMode = TransparencySortMode.Default;
    }

    void Start()
    {
        // Determine forward distance to raycast for bounds checking with respect to the current height of the camera
        // source: http://answers.unity3d.com/questions/483549/equation-for-zoom-value-of-camera-on-a-slope.html    
        
        Ray downwardRay = new Ray(Vector3.up * 4000f, Vector3.down);
        RaycastHit surfaceChk;

        // Determine if the surface has a thickness, and account for that...
        float surfaceThickness = 0f;
        // The ray starts high above the world origin, so only the surface under x=0, z=0 sets the
        // thickness that is added to the camera height.
        if( Physics.Raycast(downwardRay, out surfaceChk, float.PositiveInfinity, (int)mLayerSurface))
        {
            surfaceThickness = surfaceChk.collider.bounds.extents.y;
        }

        float effectiveHeightAtOrigin = transform.position.y + surfaceThickness;
        float angle = transform.rotation.eulerAngles.x;
        // This is the slant distance along the view to the ground. For example, an effective
        // height of 30 at a 30° pitch gives 30 / 0.5 = 60.
        mCamForwardDistForBoundTarget = effectiveHeightAtOrigin / Mathf.Sin(angle * Mathf.Deg2Rad);
        mCamForwardDistForBound = mCamForwardDistForBoundTarget;

        mOrthoSizeCur = mCam.orthographicSize;
        mFovCur = mCam.fieldOfView;
        
        PanReset();
    }

    public void CamUpdate()
    {
        UpdatePan();
        UpdateZoom();
        UpdateRotate();

        if (mChkBoundry)
        {
            // The clamp runs only on frames where pan, zoom or rotation moved the camera, and the
            // bound distance eases at twice the frame time.
            float spd = Time.deltaTime * 2f;
            mCamForwardDistForBound = Mathf.Lerp(mCamForwardDistForBound, mCamForwardDistForBoundTarget, spd);
            mTransform.position = ClampPosToBounds(mTransform.position);
            mChkBoundry = false;
        }
    }
    
    public void LookAt( Vector3 targetPos )
    {
        mTransform.position = LookAtCamPosGet(targetPos);
        PanReset();
    }

    public Vector3 LookAtCamPosGet( Vector3 targetPos )
    {
        float heightCur = mTransform.position.y - targetPos.y;
        float angle = mTransform.rotation.eulerAngles.x;
        // This backs the camera off along its own forward so that its view ray lands on the
        // target. With the camera 40 units above the target at a 45° pitch, it moves back 40 /
        // 0.707 ≈ 56.6 units.
        float forwardDist = heightCur / Mathf.Sin(angle * Mathf.Deg2Rad);

        Vector3 posOffset = -mTransform.forward * forwardDist;
        return targetPos + posOffset;
    }

    public void Rotate(float deltaRot)
    {
        if (!enabled) return;

        // Rotation accumulates, so several calls in one frame add up before UpdateRotate spends
        // them.
        mRotCamCur += deltaRot * mUpdateWeight;
    }

    public void Pan(Vector2 deltaMove, float panVel = 1)
    {
        if (!enabled) return;

        Ray r = new Ray(mTransform.position, mTransform.forward);
        RaycastHit hitInfo;
        float dist = mCamForwardDistForBound;
        
        if( Physics.Raycast( r, out hitInfo, Mathf.Infinity, (int)mLayerSurface))
        {
            // A ground hit replaces the last known distance, which also changes the pivot used by
            // UpdateRotate and the size used by CamWorldSzGet.
            dist = hitInfo.distance;
            mCamForwardDistForBoundTarget = dist;
        }

        mPanMovementCur = deltaMove;
        mPanVel = panVel;
        PanDestCalc();
    }

    public void PanReset()
    {
        // This method can be called before instance is initialized
        if (mTransform == null)
        {
            mTransform = GetComponent<Transform>();
        }

        mPanDestination = mTransform.position;
    }

    void PanDestCalc()
    {
        // Determine world space offset by feeding it mPanMovementCur as a local space move
        Vector3 locMoveX = mTransform.TransformDirection( new Vector3( -mPanMovementCur.x, 0, 0 ));

        // Rotate into local space
        Vector3 localEulerRot = mTransform.rotation.eulerAngles;
        // Dropping the pitch means vertical input moves the camera flat across the ground along
        // its facing, not down into it. Both axes are negated, so the view moves opposite to the
        // drag.
        localEulerRot.x = 0;
        Quaternion camRotSrcTarget = Quaternion.Euler(localEulerRot);
        Vector3 locMoveZ = camRotSrcTarget * new Vector3(0, 0, -mPanMovementCur.y);

        // Combined the two axial movements together
        mPanDestination += locMoveX + locMoveZ;
        mPanDestination = ClampPosToBounds(mPanDestination);
    }

    public void ZoomSet(float zoom)
    {
        if (mCam.orthographic)
        {
            // Unlike Zoom, this applies at once to both the camera and the target value, so
            // UpdateZoom sees no gap and does not ease.
            zoom = Mathf.Clamp(zoom, mOrthoSizeMin, mOrthoSizeMax);
            mCam.orthographicSize = zoom;
            mOrthoSizeCur = zoom;
        }
        else
        {
            zoom = Mathf.Clamp(zoom, mFovMin, mFovMax);
            mFovCur = zoom;
            mCam.fieldOfView = zoom;
        }

        if (mOnUpdated != null) mOnUpdated();
    }

    public void Zoom(float deltaZoom, bool ignoreW = false)
    {
        if (!enabled) return;
        float weight = ignoreW ? 1f : mUpdateWeight;
        
        if (mCam.orthographic)
        {            
            // mOrthoSize modifcation is straightforward because it is a scalar value and thus does not require any additional position recalculations
            mOrthoSizeCur -= deltaZoom * weight;
            // Zoom input is subtracted, so a positive delta shrinks the ortho size or FOV and
            // zooms in. The result is held to the serialized range.
            mOrthoSizeCur = Mathf.Clamp(mOrthoSizeCur, mOrthoSizeMin, mOrthoSizeMax);
        }
        else
        {
            // Zoom in perspective mode
            mFovCur -= deltaZoom * weight;
            mFovCur = Mathf.Clamp(mFovCur, mFovMin, mFovMax);            
        }

        if (mOnUpdated != null) mOnUpdated();
    }

    void UpdateRotate()
    {
        if( Mathf.Abs(mRotCamCur) >= 0.01f )
        {
            // The yaw pivots about world up around the ground point ahead of the camera, so the
            // view orbits what it is looking at.
            Vector3 forwardOffset = mTransform.forward * mCamForwardDistForBoundTarget;
            Vector3 center = mTransform.position + forwardOffset;
            mTransform.RotateAround(center, Vector3.up, mRotCamCur);
            // The remaining rotation decays toward zero at five times the frame time, so one
            // Rotate call spins the camera for several frames until it falls below 0.01.
            mRotCamCur = Mathf.Lerp(mRotCamCur, 0, Time.deltaTime * 5);
            mChkBoundry = true;
            if (mOnUpdated != null) mOnUpdated();
        }       
    }

    void UpdatePan()
    {
        float posDifSqr = (mPanDestination - mTransform.position).sqrMagnitude;

        if (posDifSqr > PAN_STOP_THRESHOLD_SQR)
        {
            // Slerp the new position towards our destination position
            mTransform.position = Vector3.Lerp(mTransform.position, mPanDestination, Time.deltaTime * 20 * mPanVel);
            mChkBoundry = true;

            if (mOnUpdated != null) mOnUpdated();
        }
    }

    public void UpdateZoom()
    {
        if (deltaZoom < 0.01f) return;

        float zoomInfluenceOnWeight = 0.5f;
        float weightEffect = 1f - zoomInfluenceOnWeight;

        if (mCam.orthographic)
        {
            float lerpOrtho = Mathf.Lerp(mCam.orthographicSize, mOrthoSizeCur, Time.deltaTime * 10);
            mCam.orthographicSize = lerpOrtho;
            // With ortho limits 20 and 60 and an eased size of 40, the weight is 0.5 + 0.5 × 0.5 =
            // 0.75.
            mUpdateWeight = zoomInfluenceOnWeight + ((lerpOrtho - mOrthoSizeMin) / (mOrthoSizeMax - mOrthoSizeMin)) * weightEffect;
        }
        else
        {
            float lerpFov = Mathf.Lerp(mCam.fieldOfView, mFovCur, Time.deltaTime * 10);
            mCam.fieldOfView = lerpFov;
            mUpdateWeight = zoomInfluenceOnWeight + ((lerpFov - mFovMin) / (mFovMax - mFovMin)) * weightEffect;            
        }

        mUpdateWeight = Mathf.Clamp01(mUpdateWeight);
        mChkBoundry = true;
        if (mOnUpdated != null) mOnUpdated();
    }

    public void LookAtLerp( Vector3 target, float duration, AnimationCurve curve )
    {
        Vector3 oriPos = mTransform.position;
        Vector3 lookAtCamPos = LookAtCamPosGet(target);
        Vector3 lookAtDist = lookAtCamPos - oriPos;
        // The eased move is carried in an object array and unpacked in OnLookAtLerpUpdate in the
        // same order.
        float durationInverse = 1f / duration;
        StartCoroutine(Util.ExecuteWithDuration(duration, OnLookAtLerpUpdate, new object[] { oriPos, durationInverse, lookAtDist, curve }));
    }

    void OnLookAtLerpUpdate( float curT, object[] param )
    {
        Vector3 camOri = (Vector3)param[0];
        float durationInv = (float)param[1];
        Vector3 dist = (Vector3)param[2];
        AnimationCurve anmCurve = (AnimationCurve)param[3];
        // curT times the inverse duration is the curve input, so a curT equal to the duration
        // reads the curve at 1. PanReset keeps the pan destination on the moving camera so
        // UpdatePan does not pull it back.
        mTransform.position = camOri + ( anmCurve.Evaluate( durationInv * curT ) * dist );

        // Adjust targets:
        PanReset();
        mChkBoundry = true;
        if (mOnUpdated != null) mOnUpdated();
    }

    public Vector2 CamWorldSzGet()
    {
        Vector2 worldSz = Vector2.zero;
        float theta = mCam.fieldOfView * Mathf.Deg2Rad * 0.5f;

        if (mCam.orthographic)
        {
            worldSz.y = mCam.orthographicSize;            
        }
        else
        {
            // In orthographic mode y is the orthographic size itself. In perspective mode it is
            // the full visible height at the ground distance, for example 2 × 60 × tan 30° ≈ 69.3
            // for a 60° FOV at 60 units.
            worldSz.y = 2 * mCamForwardDistForBoundTarget * Mathf.Tan(theta);
        }

        worldSz.x = worldSz.y * mCam.aspect;

        return worldSz;
    }

    Vector3 ClampPosToBounds( Vector3 posTarget )
    {        
        // This derivation property is such that posTarget is already in "world" space, to which we need to find the appropriate location to look at (converted to local space for axes)
        float boundSz = mCam.orthographic ? mCam.orthographicSize : mCamForwardDistForBound * Mathf.Tan((mCam.fieldOfView * 0.5f) * Mathf.Deg2Rad);
                        
        // boundSz is half the visible height at the ground. The position is pushed forward to the
        // ground point it views, clamped there, and then pulled back by the same offset.
        Vector3 offsetLoc = mTransform.forward * mCamForwardDistForBound;
        Vector3 boundOffsettedToTargetLoc = posTarget + offsetLoc;

        Debug.DrawLine(posTarget, boundOffsettedToTargetLoc);
        
        float sx = mExtentsInUnits.x;
        float sz = mExtentsInUnits.y;      

        // Derive/clamp to bound size
        boundOffsettedToTargetLoc.x = Mathf.Clamp(boundOffsettedToTargetLoc.x, -sx + boundSz, sx - boundSz);
        // The extents act as half-sizes around the origin on X and Z. With extents 100 and boundSz
        // 20, the viewed point stays within -80 to 80.
        boundOffsettedToTargetLoc.z = Mathf.Clamp(boundOffsettedToTargetLoc.z, -sz + boundSz, sz - boundSz);
        
        // put clamped result back near center by removing (semi-local space) offset..        
        posTarget = boundOffsettedToTargetLoc - offsetLoc;

        return posTarget;
    }
}
