/*
 * Runs a submarine hunt as a small state machine. Selecting the hunt unit starts its sonar.
 * Clicking a submarine while the sonar is out and no torpedo is deployed stores it and enters the
 * altitude-orientation state, and a matched orientation moves on to torpedo deployment. Game
 * messages travel between this component and the context components found under it through
 * BroadcastMsgToAll and ProcessMsg. A reported torpedo hit destroys the stored submarine. The
 * countdown or the last submarine ends the game, and any game end returns the machine to idle.
 */
using UnityEngine;
using System.Collections;


public class RtsGameMission3 : RtsGameMissionBase, ContextRtsGameMission3Parent, ContextRtsGameMission3
{
    #region MEMBERS    
    [SerializeField]
    UnitExtSubHunt mUnit;
    [SerializeField]
    GameObject mTargetSubContainer;
    [SerializeField]
    ParticleSystem mParticleExplosion;
    [SerializeField]
    HeadingAltitudeSetup mHeadingAlt;

    int mSubTotal = 0;
    int mSubDestroyed = 0;


    RtsObjectSub mSubCur;
    StateMachine<State> mState;
    ContextRtsGameMission3[] mContextGames;
    #endregion
    #region SET/GET
    public int subDestroyed {
        get { return mSubDestroyed; }
    }
    
    public bool subAllDestroyed {
        get { return mSubDestroyed >= mSubTotal; }
    }
    #endregion
    public enum GAME_MSG {
        TORPEDO_DEPLOYED,
        SONAR_DEPLOYED,
        SONAR_RETRACT,
        HUD_ALTITUDE_SHOW,
        HUD_ALTITUDE_UPDATE,
        HUD_ALTITUDE_DONE,
        ON_SUB_DESTROYED,
        TORPEDO_GUIDE_DONE,
        TORPEDO_GUIDE_HIT,
    };
    public enum State {
        Invalid,
        StateIdle,
        StateOrientAltitude,
        StateTorpedoDeploy,
        Max
    };
    #region MONOBEHAVIOUR
    protected override void OnInit()
    {
        base.OnInit();

        // The true argument includes inactive children. GetComponentsInChildren also searches this
        // GameObject, so this component, being a ContextRtsGameMission3 itself, can end up in the
        // list and receive its own broadcasts. That is how HUD_ALTITUDE_DONE reaches ProcessMsg
        // below.
        mContextGames = GetComponentsInChildren<ContextRtsGameMission3>(true);

        for (int i = 0; i < mContextGames.Length; i++)
        {
            mContextGames[i].contextParent = this;
        }

        mUnit.OnStateSonarEnter += OnUnitSonarStateEnter;
        // Starts in Invalid; the State names match the coroutine methods under STATES, and Start
        // moves the machine to StateIdle.
        mState = new StateMachine<State>(this, State.Invalid);
        mOnGameEnd += OnGameEnd;
    }
    protected override void Start() 
    {
        // Replaces base.Start rather than calling it, so the base OUT_OF_TIME countdown handler is
        // not subscribed here and OnCountDownSubHunt decides the timeout result.
        StartLookAt();

        // Counted once here and compared against by subAllDestroyed, so submarines added later are
        // not counted.
        mSubTotal = mTargetSubContainer.GetComponentsInChildren<RtsObjectSub>().Length;
        timer.mOnUpdate += OnCountDownSubHunt;

        mState.Start(State.StateIdle);
    }
    #endregion
    #region RTG EVENTS
    protected override void OnZoomStart(out int zoomStart, out int zoomEnd)
    {
        zoomStart = 21;
        zoomEnd = 25;
    }
    #endregion
    #region SONAR
    void OnUnitSonarStateEnter(UnitExtSubHunt.STATE_SONAR state)
    {
        // Sonar drop turns seeking on and sonar pull turns it off. Selection and move-to stay
        // disabled from the start of torpedo deployment until its done state.
        switch(state) {

            case (UnitExtSubHunt.STATE_SONAR.StateSonarDrop): {

                    contextMoveTo.seekEnabled = true;
                    BroadcastMsgToAll(GAME_MSG.SONAR_DEPLOYED, null);
                    break;
                }

            case (UnitExtSubHunt.STATE_SONAR.StateSonarPull): {

                    contextMoveTo.seekEnabled = false;
                    BroadcastMsgToAll(GAME_MSG.SONAR_RETRACT, null);
                    break;
                }

            case (UnitExtSubHunt.STATE_SONAR.StateTorpedoDeploy): {

                    contextSelection.enabled = false;
                    contextMoveTo.enabled = false;

                    break;
                }

            case (UnitExtSubHunt.STATE_SONAR.StateTorpedoDeployDone): {

                    contextSelection.enabled = true;
                    contextMoveTo.enabled = true;
                    BroadcastMsgToAll(GAME_MSG.TORPEDO_DEPLOYED, null);
                    break;
                }
        }
    }
    void CurrentSubDestroyed()
    {
        // Reached only for a reported hit; without a stored submarine nothing is counted.
        if (mSubCur == null) {
            Debug.LogWarning("NO CURRENT SUB SELECTED");
            return;
        }

        mSubCur.gameObject.SetActive(false);
        ShowParticle();
        mSubDestroyed ++;

        // Broadcast before mSubCur is cleared so its position is still available. Because it is
        // cleared afterwards, a second hit report without a new click only logs the warning above.
        BroadcastMsgToAll(GAME_MSG.ON_SUB_DESTROYED, mSubCur.position);

        if (subAllDestroyed) {
            GameEndSet(GAME_END.SUCCESS);
        }

        mSubCur = null;

    }
    void ShowParticle()
    {
        Vector3 pos = mSubCur.position;
        // The explosion sits at the submarine's horizontal position but at its water level plus
        // 0.1.
        pos.y = mSubCur.waterY + 0.1f;

        mParticleExplosion.gameObject.SetActive(true);
        mParticleExplosion.Play();
        mParticleExplosion.transform.position = pos;


        AudioMgrDORVAVIA.Instance.Play(SFX.SUB_EXPLODE);
    }
    public void OnSceneSwitch()
    {
        mParticleExplosion.gameObject.SetActive(false);
    }

    #endregion
    #region EVENTS
    void OnCountDownSubHunt(int curTime)
    {
        // At zero time, no submarine destroyed gives FAIL and one or more gives OUT_OF_TIME;
        // SUCCESS only comes from CurrentSubDestroyed.
        if (curTime <= 0) {
            if (mSubDestroyed == 0) {
                GameEndSet(GAME_END.FAIL);
            } else {
                GameEndSet(GAME_END.OUT_OF_TIME);
            }
        }
    }
    #endregion
    public override void InputProcessUI(InputContext<RTSInputContext> inputContext)
    {
        base.InputProcessUI(inputContext);

        // Heading and altitude input reaches mHeadingAlt only while orienting.
        if (mState.curState == State.StateOrientAltitude) {
            mHeadingAlt.InputUpdate(inputContext);
        }

    }
    public override object ProcessMsg(MSG msg, params object[] param)
    {
        object retVal = base.ProcessMsg(msg, param);

        switch (msg) {
            case (MSG.ON_RTS_OBJ_SELECTED): {
                    print("SELECTED:" + param[0]);
                    AbstractRTSObject rtsObj = (AbstractRTSObject)param[0];

                    if (rtsObj == mUnit.unitBase) {
                        mUnit.SonarBegin();
                    }
                    break;
                }
            case (MSG.ON_RTS_OBJ_CLICKED): {
                    print("CLICKED:" + param[0]);

                    // A submarine click is taken only when no torpedo is deployed and the sonar is
                    // out; it stores the target and requests the orientation state.
                    if (!mUnit.isTorpedoDeployed) {
                        RtsObjectSub sub = param[0] as RtsObjectSub;

                        if (sub != null && mUnit.isSonarDeployed) {
                            mSubCur = sub;
                            mState.nextState = State.StateOrientAltitude;
                        }
                    }
                    break;
                }
        }

        return retVal;
    }

    public void OnGameEnd(GAME_END endState) {
        mState.nextState = State.StateIdle;
    }
    #region STATES
    IEnumerator StateIdle()
    {
        while (mState.isUpdating) {
            yield return new WaitForEndOfFrame();
        }
    }
    IEnumerator StateOrientAltitude()
    {
        mHeadingAlt.Reset();
        
        BroadcastMsgToAll(GAME_MSG.HUD_ALTITUDE_SHOW, true);

        while (mState.isUpdating) {

            // While matched, each frame sends HUD_ALTITUDE_DONE with true, and ProcessMsg handles
            // that by requesting StateTorpedoDeploy. Otherwise the current orientation is sent for
            // display. The HUD is hidden once the state ends.
            if (mHeadingAlt.isOrientMatched) {
                BroadcastMsgToAll(GAME_MSG.HUD_ALTITUDE_DONE, true);
            } else {
                BroadcastMsgToAll(GAME_MSG.HUD_ALTITUDE_UPDATE, mHeadingAlt.orientation);
            }
            
            yield return new WaitForEndOfFrame();
        }

        BroadcastMsgToAll(GAME_MSG.HUD_ALTITUDE_SHOW, false);
    }
    IEnumerator StateTorpedoDeploy()
    {
        mUnit.TorpedoDeploy();

        while (mState.isUpdating) {
            yield return new WaitForEndOfFrame();
        }
    }
    #endregion
    #region CONTEXT HIERARCHY
    public object BroadcastMsgToAll(GAME_MSG msg, params object[] param)
    {
        object retVal = null;
        // Contexts are asked in array order. The first non-null reply stops the broadcast and is
        // returned; with no replies, or an empty list, the result is null.
        for (int i = 0; i < mContextGames.Length; i++)
        {
            retVal = mContextGames[i].ProcessMsg(msg, param);

            if (retVal != null) {
                break;
            }
        }
        return retVal;
    }
    public object ProcessMsg(GAME_MSG msg, params object[] param)
    {
        switch (msg) {
            case (GAME_MSG.TORPEDO_GUIDE_DONE): {
                    bool hit = (bool)param[0];
                    if (hit) {
                        CurrentSubDestroyed();
                    }
                }
            break;

            case (GAME_MSG.HUD_ALTITUDE_DONE): {

                    bool altMatched = (bool)param[0];
                    // A false value returns to idle without firing.
                    mState.nextState = altMatched ? State.StateTorpedoDeploy : State.StateIdle;
                }
                break;
        }

        // Always null, so broadcasts that reach this component continue to the next context.
        return null;
    }
    public ContextRtsGameMission3Parent contextParent {
        get; 
        set; 
    }
    #endregion

}
