/*
 * Runs a spot-the-difference mission on top of ItmDiffMgr. It forwards game input to the manager,
 * turns found, invalid and all-found reports into a score floored at zero and reports each change
 * through OnItmFound. The game ends when the manager reports all items done or the countdown runs
 * out, and succeeds when at least one item was found.
 */
using UnityEngine;
using System;

public class RtsGameSpotTheDiff : RtsGameMissionBase
{
    #region MEMBERS
    public const int VP_PERITM = 30;
    public const int VP_BONUS = 300;

    [SerializeField]
    ItmDiffMgr mItmDiffMgr;

    int mScore = 0;
    int mItmFound = 0;
    bool mAllItmFound = false;
    #endregion
    #region EVENTS
    public event Action<ItmDiff.STATUS, int, Vector2, string> OnItmFound;
    #endregion
    #region SET/GET
    public int score 
    {
        get { return mScore; }
    }
    
    public int itmFound 
    {
        get { return mItmFound;  }
    }

    public bool pivotLocal 
    {
        set
        {
            mItmDiffMgr.togglePivot = value;
        }
    }

    public bool allItmFound 
    {
        get { return mAllItmFound; }
    }
    public int itmRemaining 
    {
        get { return mItmDiffMgr.itmRemaining; }
    }
    #endregion
    #region MONOBEHAVIOUR
    protected override void OnInit()
    {
        mItmDiffMgr.OnItmFound += OnItmFoundCb;
        mItmDiffMgr.OnItmAllDone += OnItmAllDone;
    }
    protected override void Start()
    {
        timer.mOnUpdate += OnCountDownMission;
    }
    #endregion
    #region EVENTS
    public event Action<string, string> OnItmNxt
    {
        add { mItmDiffMgr.OnItmNxt += value; }
        remove { mItmDiffMgr.OnItmNxt -= value; }
    }
    void OnCountDownMission(int curTime)
    {
        if (curTime <= 0) {
            GameEndEval();
        }
    }
    #endregion
    #region OPERATION
    public override void InputProcessGame(InputContext<RTSInputContext> inputContext)
    {
        mItmDiffMgr.InputProcess(inputContext);
    }
    public void ItmNxt()
    {
        mItmDiffMgr.ItmNxt();
    }
    void OnItmFoundCb(ItmDiff.STATUS itmStatus, Vector2 scrnPos, string lblFound)
    {
        int scoreUpd = 0;
        
        // HIT and ALL_FOUND add one and count a find, INVALID subtracts one, and any other status
        // changes nothing.
        switch (itmStatus) {

            case (ItmDiff.STATUS.HIT): {
                    
                    scoreUpd = 1;
                    mItmFound ++;
                    break;
                }            

            case (ItmDiff.STATUS.INVALID): {

                    scoreUpd = -1;
                    break;
                }

            case (ItmDiff.STATUS.ALL_FOUND): {

                    scoreUpd = 1;
                    mItmFound ++;
                    break;
                }
        }
        
        mScore += scoreUpd;
        // Floor at zero: a miss at score 0 keeps 0, yet listeners still receive -1 as the change.
        if (mScore < 0) {
            mScore = 0;
        }

        // An all-found report also moves the manager on to its next item.
        if (itmStatus == ItmDiff.STATUS.ALL_FOUND) {
            mItmDiffMgr.ItmNxt();
        }

        if(OnItmFound != null)
            OnItmFound(itmStatus, scoreUpd, scrnPos, lblFound); 
    }

    public int VPpTotalGet()
    {
        // Example: score 4 with everything found gives 4 × 30 + 300 = 420; without the bonus the
        // result is 120.
        int bonus = mAllItmFound ? VP_BONUS : 0;
        return (mScore * VP_PERITM) + bonus;
    }
    
    void OnItmAllDone()
    {
        mAllItmFound = true;
        GameEndEval();
    }
    void GameEndEval()
    {
        // Reached from both the countdown and OnItmAllDone; a single find is enough for SUCCESS.
        if (mItmFound > 0) {
            GameEndSet(GAME_END.SUCCESS);
        } else {
            GameEndSet(GAME_END.FAIL);
        }
    }
    #endregion
}
