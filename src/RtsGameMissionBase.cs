/*
 * Shared base for the missions. OnInit gathers the camera, unit selection and move-to contexts
 * from its children and limits move-to to the camera area. Start zooms the camera to the start
 * reference and hooks the countdown, and Update advances that countdown each frame. GameEndSet
 * raises mOnGameEnd, stops the timer and disables every structure's shooters; subclasses call it
 * when their own rules decide the result.
 */
using UnityEngine;

public class RtsGameMissionBase : RtsGameContextMain
{                
    #region ENUM
    public enum GAME_END
    {
        SUCCESS,
        FAIL,
        OUT_OF_TIME
    }
    #endregion
    #region MEMBERS
    [SerializeField]
    Transform mStartLookRef;

    RtsGameContextCamera mGameCam;
    RtsGameContextUnitSelection mSelection;
    RtsGameContextMoveTo mMoveTo;
    TimerCountdown mTimer = new TimerCountdown();
    #endregion
    #region EVENTS
    public event System.Action<GAME_END> mOnGameEnd;
    public event System.Action mOnGameStart;
    #endregion
    #region SET/GET
    public TimerCountdown timer 
    {
        get { return mTimer; }
    }
    public Transform startLookAtRef 
    {
        get { return mStartLookRef; }
    }
    public RtsGameContextCamera contextCam 
    {
        get { return mGameCam; }
    }
    public RtsGameContextUnitSelection contextSelection 
    {
        get { return mSelection; }
    }
    public RtsGameContextMoveTo contextMoveTo 
    {
        get { return mMoveTo; }
    }
    protected bool seekEnabled {
        set { mMoveTo.seekEnabled = value; }
    }
    #endregion
    #region MONOBEHAVIOUR
    protected override void OnInit() 
    {
        mGameCam = GetComponentInChildren<RtsGameContextCamera>();
        mSelection = GetComponentInChildren<RtsGameContextUnitSelection>();
        mMoveTo = GetComponentInChildren<RtsGameContextMoveTo>();
        
        ContextsSet(mSelection, mMoveTo, mGameCam);

        // The move-to area uses the camera's 2D extents as x and z, with a fixed height of 500.
        Vector2 extents = mGameCam.areaExtents;

        if (mMoveTo != null)
            mMoveTo.AreaExtentsSet(new Vector3(extents.x, 500, extents.y));
    }
    protected virtual void Start() 
    {
        StartLookAt();

        // Mission Counter
        //
        mTimer.mOnUpdate += OnCountDown;
    }
    #endregion
    #region RTG EVENTS

    /// <summary>
    /// The default zoom goes from 20 to 10; missions override it. It is read only when a start look
    /// reference is set.
    /// </summary>
    protected virtual void OnZoomStart(out int zoomStart, out int zoomEnd)
    {
        zoomStart = 20;
        zoomEnd = 10;
    }
    #endregion
    #region PLAY RULES
    protected void StartLookAt()
    {
        if (mStartLookRef != null) {
            int zoomStart;
            int zoomEnd;
            OnZoomStart(out zoomStart, out zoomEnd);
            mGameCam.ZoomTarget(mStartLookRef.position, zoomStart, zoomEnd);
        }
    }
    /// <summary>
    /// The countdown advances only here, so an override that skips base.Update stops the timer and
    /// its end callbacks.
    /// </summary>
    protected virtual void Update() 
    {
        // Counter
        //
        mTimer.Update();
    }
    #endregion
    #region MESSAGING
    public override object ProcessMsg(MSG msg, params object[] param)
    {
        object retVal = base.ProcessMsg(msg, param);

        switch (msg) {
        case (MSG.ON_RTS_OBJ_SELECTED): {
                // Raised on every selection message, not just the first.
                if (mOnGameStart != null) {
                    mOnGameStart();
                }
                break;
            }
        }

        return retVal;
    }
    #endregion
    #region EVENTS
    protected void OnCountDown(int curTime)
    {
        if (curTime <= 0) {
            GameEndSet(GAME_END.OUT_OF_TIME);
        }
    }
    protected void GameEndSet(GAME_END gameEnd)
    {
        if (mOnGameEnd != null) {
            mOnGameEnd(gameEnd);
        }

        mTimer.updateTime = false;

        // Disable Shooters of Existing Structure
        //
        UnitStructure[] structures = mUnitMgrFacade.structuresAll.ToArray();
        for (int i = 0; i < structures.Length; i++)
        {
            structures[i].ProcessMsg(RTS_ENTITY_MSG.SHOOTER_ENABLE, false);
        }
    }
    #endregion
}
