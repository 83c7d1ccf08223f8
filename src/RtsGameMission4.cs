/*
 * Runs an aerial refuelling mission in which the player steers either the plane or the refuelling
 * boom with device acceleration until the two stay close long enough to connect. ConnectionEval
 * adds Time.deltaTime on each call; it measures the boom-to-plane distance, times the contact and
 * raises engaging, engaged and disengage events. Disconnect resets the link. The PlaneMoveIn and
 * PlaneMoveOut coroutines take steering away while they fly the plane to the centre of the view.
 * CamToggle switches between front and rear camera setups. When the countdown ends, any refuel
 * counts as success.
 */
using UnityEngine;
using System.Collections;
using System;

public class RtsGameMission4 : RtsGameMissionBase
{
    #region MEMBERS
    [SerializeField]
    UnitPlaneRefuel mUnit;
    [SerializeField]
    Transform mTankerFuel;
    [SerializeField]
    RefuelBoom mBoom;

    public enum CONTROL
    {
        PLANE,
        BOOM
    }

    [SerializeField]
    CONTROL mControlType;
    [SerializeField]
    Vector2 mAccel;
    [SerializeField]
    float mDistanceThreshold = 100.0f;
    [SerializeField]
    float mConnDuration = 5.0f;

    [Serializable]
    public class CamSetup
    {
        [SerializeField]
        Transform       mCamMain;
        [SerializeField]
        Transform       mLight;
        [SerializeField]
        GameObject      mCloudFront;
        [SerializeField]
        GameObject      mCloudBack;
        [SerializeField]
        RandDir         mRandDirTanker;

        /// <summary>
        /// Switches between two fixed camera, light and cloud setups. The rear camera is turned 180
        /// degrees around Y. The tanker's RandDir runs only in the front view and is reset when
        /// switching to the rear.
        /// </summary>
        public void ToggleCam(bool isFront) 
        {
            Vector3 posCam;
            Quaternion qCam, qLight;

            if (isFront) {

                posCam = new Vector3(0, 67.0f, -771.4f);
                qCam = Quaternion.Euler(8.24f, 0, 0);
                qLight = Quaternion.Euler(29.73273f, 198.1677f, 330.8790f);

            } else {
                mRandDirTanker.Reset();

                posCam = new Vector3(0, 51.5f, -501.1f);
                qCam = Quaternion.Euler(7.86f, 180, 0);
                qLight = Quaternion.Euler(20.90765f, 48.66962f, 324.9802f);
            }

            mRandDirTanker.enabled = isFront;
            mCloudFront.SetActive(isFront);
            mCloudBack.SetActive(!isFront);

            mCamMain.position = posCam;
            mCamMain.rotation = qCam;

            mLight.rotation = qLight; 
        }
    }
    [SerializeField]
    CamSetup mCamSetup = new CamSetup();



    float mElapsedTimeConn = 0.0f;
    int mRefueledCnt = 0;

    bool mIsConnected = false;
    float mDistanceCur = 0;
    /// <summary>
    /// Gates InputProcessGame; the intro, move-out and connected phases clear it.
    /// </summary>
    bool mSteer = true;
    bool mInvertSteer = false;
    #endregion
    #region SET/GET
    public float elapsedTimeConn {
        get { return mElapsedTimeConn; }
    }
    
    public int refueledCount {
        get { return mRefueledCnt; }
    }
    
    public float distanceCur {
        get { return mDistanceCur; }
    }
    #endregion
    #region PROPERTIES
    public int refueledCnt {
        get { return mRefueledCnt; }
    }
    
    public float connDur {
        get { return mConnDuration; }
    }
    
    public CONTROL controlType {
        set { mControlType = value; }
    }

    public bool steerInvert {
        set { mInvertSteer = value; }
    }
    #endregion
    #region MONOBEHAVIOUR
    protected override void OnInit() {
        AudioMgrDORVAVIA.Instance.PlayLoop(SFX_LOOP.AIR_FLIGHT, mTankerFuel, Vector3.zero);
    }
    #endregion
    #region EVENTS
    public event System.Action mOnFuelEngaging;
    public event System.Action mOnFuelEngaged;
    public event System.Action mOnFuelDisengage;
    #endregion
    #region MONOBEHAVIOUR
    protected override void Start()
    {
        // Replaces base.Start, so no start look-at runs and the timeout result comes from
        // OnCountDownRefuel rather than the base OUT_OF_TIME handler.
        mUnit.clampPos = false;
        timer.mOnUpdate += OnCountDownRefuel;
    }
    protected override void Update()
    {
        base.Update();
    }
    #endregion
    #region EVENTS
    void OnCountDownRefuel(int curTime)
    {
        if (curTime <= 0) {
            if (mRefueledCnt > 0) {
                GameEndSet(GAME_END.SUCCESS);
            } else {
                GameEndSet(GAME_END.FAIL);
            }
        }
    }
    
    #endregion
    #region CONNECTION
    public void ConnectionEval()
    {
        mDistanceCur = (mBoom.transform.position - mUnit.transform.position).magnitude;

        // Example with threshold 100 and duration 5: staying within 100 units raises
        // mOnFuelEngaging on each call until 5 seconds accumulate, then counts one refuel and
        // connects. After that, calls within range raise nothing. Leaving range raises
        // mOnFuelDisengage and restarts the timer, but mIsConnected is cleared only by Disconnect,
        // so no further refuel is counted until Disconnect is called.
        if (mDistanceCur <= mDistanceThreshold) {

            mElapsedTimeConn += Time.deltaTime;

            if (mElapsedTimeConn < mConnDuration)
            {
                if (mOnFuelEngaging != null) {
                    mOnFuelEngaging();
                }
            } 
            else if (!mIsConnected) 
            {
                mRefueledCnt ++;
                OnConnected();
            }
        } else {

            if (mOnFuelDisengage != null) {
                mOnFuelDisengage();
            }

            mElapsedTimeConn = 0;
        }
    }
    bool IsPlaneInView()
    {
        // A margin of half a view on each side means the plane counts as visible for viewport x
        // and y strictly between -0.5 and 1.5.
        float thres = 0.5f;

        float minX = 0.0f - thres;
        float minY = 0.0f - thres;
        float maxX = 1.0f + thres;
        float maxY = 1.0f + thres;

        Vector3 posView = Camera.main.WorldToViewportPoint(mUnit.transform.position);

        bool inView = posView.x > minX && posView.x < maxX && posView.y > minY && posView.y < maxY;

        return inView;
    }
    bool IsPlaneCenterOfView()
    {
        Vector3 posView = Camera.main.WorldToViewportPoint(mUnit.transform.position);
        float abX = Mathf.Abs(posView.x - 0.5f);

        // Centred means within 0.02 of the middle horizontally, viewport x between 0.48 and 0.52;
        // y is not checked.
        return abX < 0.02f;
    }
    Vector3 ViewToWorldPosGet(float normalizedX)
    {
        Camera cam = Camera.main;
        
        // Keeps the plane's viewport height and depth and replaces only x, so the result lies on
        // the same screen row at the plane's distance from the camera.
        Vector3 posView = cam.WorldToViewportPoint(mUnit.transform.position);
        
        return cam.ViewportToWorldPoint(new Vector3(normalizedX, posView.y, posView.z));
    }
    void PlaneClampViewRight()
    {
        // Viewport x 1.2 is just beyond the right edge; with inverted steering -1.2 is used,
        // beyond the left edge. ForceReset follows the jump.
        float normX = mInvertSteer ? -1.20f : 1.20f;

        mUnit.transform.position = ViewToWorldPosGet(normX);
        mUnit.ForceReset();
    }
    #endregion
    #region INTRO
    public IEnumerator PlaneMoveIn()
    {
        mUnit.clampPos = false;
        mSteer = false;

        // Steering is off and position clamping released until the plane reaches the centre.
        while (!IsPlaneCenterOfView()) {

            mUnit.MoveTo(ViewToWorldPosGet(0.5f));
            yield return new WaitForEndOfFrame();
        }
        
        mUnit.clampPos = true;
        mSteer = true;
    }
    public IEnumerator PlaneMoveOut()
    {
        mUnit.clampPos = false;
        mSteer = false;

        // Sequence: push the boom up for about one second, then push the plane along -x until it
        // leaves the widened view. Place it just outside the edge and fly it back to the centre
        // while the boom heads for a random position. Finally let the boom finish centring within
        // 2 before random drift and steering return.
        mBoom.ResetForce();
        float elapsedTime = 0;
        while (elapsedTime < 1.0f)
        {
            elapsedTime += Time.deltaTime;
            mBoom.ApplyForce(new Vector3(0, 20, 0));
            yield return new WaitForEndOfFrame();
        }

        while (IsPlaneInView()) {

            mUnit.ApplyForce(new Vector3(-150, 0, 0));
            yield return new WaitForEndOfFrame();
        }

        PlaneClampViewRight();
        mBoom.ResetForce();

        Vector3 dest = mBoom.RandPos();
        while (!IsPlaneCenterOfView()) {
            mBoom.MoveTo(dest);
            mUnit.MoveTo(ViewToWorldPosGet(0.5f));
            yield return new WaitForEndOfFrame();
        }

        while (!mBoom.IsCentered(2.0f)) {
            mBoom.MoveTo(dest);
            yield return new WaitForEndOfFrame();
        }

        mBoom.ResetForce();
        mUnit.clampPos = true;
        mBoom.randDir = true;
        mSteer = true;

    }
    #endregion
    #region FUELING
    void OnConnected()
    {
        if (mOnFuelEngaged != null) {
            mOnFuelEngaged();
        }
        
        // Steering stops while connected and the boom is attached to the plane's transform;
        // Disconnect restores both.
        mIsConnected = true;
        mSteer = false;

        mBoom.Connect(mUnit.transform);
        mUnit.ForceReset();
    }
    public void Disconnect()
    {
        mElapsedTimeConn = 0;
        mIsConnected = false;
        mBoom.Disconnect();
        mSteer = true;
    }

    public void CamToggle(bool isFront)
    {
        mCamSetup.ToggleCam(isFront);
        // The rear setup turns the camera around, so screen left and right swap; inverting steer
        // keeps input direction matching the screen.
        mInvertSteer = !isFront; 

    }
    #endregion
    #region INPUT HANDLER
    public override void InputProcessGame(InputContext<RTSInputContext> inputContext)
    {
        base.InputProcessGame(inputContext);

        if (mSteer) {

            // Example: accelCur (0.2, 0.5) with mAccel (100, 50) gives force (20, -25, 0); with
            // inverted steering it gives (-20, -25, 0). The y axis is always negated and z
            // dropped.
            Vector3 normAccel = mInvertSteer ? new Vector3(-inputContext.accelCur.x, inputContext.accelCur.y, inputContext.accelCur.z) : inputContext.accelCur;
            Vector3 accel = new Vector3(normAccel.x * mAccel.x, -normAccel.y * mAccel.y, 0);

            if (mControlType == CONTROL.PLANE) {
                mUnit.ApplyForce(accel);
            } else {
                mBoom.ApplyForce(accel);
            }
        }
    }
    #endregion
 
}
