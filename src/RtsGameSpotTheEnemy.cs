/*
 * Scores a radar spotting mission: radar dispatch events for enemies add one point and friends
 * cost one. The countdown ends the game as a success only with a positive score. The public
 * dispatch and slot events pass subscribers straight through to the radar.
 */
using UnityEngine;
using System;

public class RtsGameSpotTheEnemy : RtsGameMissionBase
{
    #region MEMBERS
    public const int SCORE_ENEMY = 1;
    public const int SCORE_PENALTY_FRIEND = -1;

    [SerializeField]
    HUDRadarBehaviour mRadar;

    int mScore = 0;
    #endregion
    #region EVENTS
    public event System.Action<int> mOnScoreUpdate;

    /// <summary>
    /// Subscribers attach to the radar's own event, so the radar notifies them directly alongside
    /// the scoring callbacks hooked in OnInit.
    /// </summary>
    public event System.Action<ITargetDispatchable> OnTargetDispatched
    {
        add { mRadar.mOnTargetDispatched += value; }
        remove { mRadar.mOnTargetDispatched -= value; }
    }
    public event System.Action<ITargetDispatchable> OnTargetDispatchedFriend
    {
        add { mRadar.mOnTargetDispatchedFriend += value; }
        remove { mRadar.mOnTargetDispatchedFriend -= value; }
    }
    public event System.Action OnSlotUnAvailable
    {
        add { mRadar.OnSlotUnAvailable += value; }
        remove { mRadar.OnSlotUnAvailable -= value; }
    }
    #endregion
    #region SET/GET
    public int score 
    {
        get { return mScore; }
    }
    public bool scanning 
    {
        set { mRadar.scanning = value; }
    }
    #endregion
    #region MONOBEHAVIOUR
    protected override void OnInit()
    {
        base.OnInit();

        mRadar.mOnTargetDispatched += OnTargetDispatchedCb;
        mRadar.mOnTargetDispatchedFriend += OnTargetDispatchedFriendCb;
    }
    protected override void Start() 
    {
        timer.mOnUpdate += OnCountDownMission;
    }
    #endregion
    #region EVENTS
    void OnCountDownMission(int curTime)
    {
        if (curTime <= 0) {
            
            // A score of zero at timeout, including one reached after penalties, is FAIL.
            if (mScore > 0) {
                GameEndSet(GAME_END.SUCCESS);
            } else {
                GameEndSet(GAME_END.FAIL);
            }
        }
    }
    void OnTargetDispatchedCb(ITargetDispatchable target)
    {
        ScoreUpdate(SCORE_ENEMY);
    }

    void OnTargetDispatchedFriendCb(ITargetDispatchable target)
    {
        ScoreUpdate(SCORE_PENALTY_FRIEND);
    }
    #endregion
    #region OPERATION
    void ScoreUpdate(int scoreUpd) 
    {
        int scorePrev = mScore;
        // Floored at zero, and mOnScoreUpdate fires only when the value actually changes; a friend
        // penalty at score 0 leaves 0 and raises nothing.
        mScore += scoreUpd;
        if (mScore < 0) {
            mScore = 0;
        }

        if (scorePrev != mScore) {
            if (mOnScoreUpdate != null) {
                mOnScoreUpdate(mScore);
            }
        }
        
    }
    #endregion
}
