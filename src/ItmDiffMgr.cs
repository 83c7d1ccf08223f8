using UnityEngine;
using System.Collections;
using Activate.Unity.Util;

/// <summary>
/// Manager for multiple items. 
/// Cutting off direct inputs in this class and implement delegate called into RtsHudSpotTheDif.
/// Summary of data flow : 
/// InputProcess(InputContext) -> lblFloatingShow(reference evalInputContext) !-> RtsHudSpotTheDiff
/// Each item - ItmDiff
/// have colliders and renderer that are activate one at the time.
/// </summary>
public class ItmDiffMgr : MonoBehaviour {
    /// <summary>
    /// Raised on a select that hits the container; the position is the item's hit point in screen
    /// space when the item layer was hit, otherwise the raw touch position.
    /// </summary>
    public event System.Action<ItmDiff.STATUS, Vector2, string> OnItmFound;

    /// <summary>
    /// Callback for next item. Item name and UI button terms are the args.
    /// </summary>
    public event System.Action<string, string> OnItmNxt;
    public event System.Action OnItmAllDone;

    private enum STATE {
		StateIdle,
		StateGame,
		StateNext,
        StateDone,
    }
	
	[SerializeField] private LayerMask mLayerContainer;
	[SerializeField] private LayerMask mLayerItm;
    [SerializeField] private float mTransDur = 1f;
    [SerializeField] private AnimationCurve mCurve;

    [SerializeField] private Camera mCamEvalItm;
    [SerializeField] private CamOrthoZoom[] mCamLR;

    public bool togglePivot {
        set { mTrackBallRotateMgr.pivotLocal = value; }
    }

	private TrackBallRotateMgr mTrackBallRotateMgr;
    private ItmDiffCollection mItmCollection; //A collections of ItmDiff.
    private ItmDiff mItmDiffCur; //Current item.
    private StateMachine<STATE> mState;
    private int mCamIdxCur;
    private bool mIsCurItmRotating; //If current item is rotating, lock inputs.

    public int itmRemaining { get { return mItmCollection.itmRemaining; } }

    void Awake(){
		mTrackBallRotateMgr = GetComponent<TrackBallRotateMgr>();
        mItmCollection = GetComponentInChildren<ItmDiffCollection>();  
        // Every state is a coroutine named after its enum value, so renaming an enum member also
        // means renaming the matching method.
        mState = new StateMachine<STATE>(this, STATE.StateIdle);   
        mState.Start(STATE.StateIdle);  
	}  
    
    /// <summary>
    /// Inputs only reach the trackball and the hit test while in StateGame, so transitions and the
    /// done screen ignore touches.
    /// </summary>
    public void InputProcess(InputContext<RTSInputContext> inputContext){
        if(mState.curState == STATE.StateGame){
            mTrackBallRotateMgr.InputProcess(inputContext);
            InputProcessGame(inputContext); 
        }
    }

    public void ItmNxt(){
        mState.nextState = STATE.StateNext;
    }

    private void InputProcessGame(InputContext<RTSInputContext> input){
        float xPercent = input.scrnPosCurNormalized.x;
        // The screen is split in half, with the left camera at index 0 and the right at index 1.
        // For example, x = 0.7 selects camera 1.
        mCamIdxCur = (xPercent < 0.5f) ? 0 : 1 ;

        switch(input.curContext){
            case RTSInputContext.IDLE:
                //Wait for itm rotation to finish, until then unlock inputs.
                if(mIsCurItmRotating){
                    mIsCurItmRotating = mItmDiffCur.IsItmLeftRotating();
                }
            break;
            case RTSInputContext.SELECT:
                // While the left item is still rotating, the first select only clears the lock and
                // does no hit test.
                if(!mIsCurItmRotating){
                    RaycastHit hit;
                    //if ray hits container evaluate item.
                    if ((Activate.Unity.Util.UtilPhysics.RaycastHitEval(mCamEvalItm, input.scrnPosCur, mLayerContainer.value, out hit))){
                        //raycast to item
                        bool validItm = Activate.Unity.Util.UtilPhysics.RaycastHitEval(mCamEvalItm, input.scrnPosCur, mLayerItm.value, out hit);
                        ItmDiff.STATUS status = mItmDiffCur.HitTestEval(hit.rigidbody);

                        print("ITM STATUS:" + status);

                        Vector2 pos = mCamEvalItm.WorldToScreenPoint(hit.point); 
                        if(OnItmFound != null)OnItmFound(status, (validItm)? pos : input.scrnPosCur, mItmDiffCur.lblFound);
                    }
                }else{
                    mIsCurItmRotating = false; //If rotation taking too long, somehow just shut it down.
                }
            break;
            case RTSInputContext.SWIPE_RELEASE:
                // Only a release on the left half locks input, because only the left item's
                // rotation is checked.
                if(input.scrnPosCurNormalized.x < 0.5f){
                    mIsCurItmRotating = mItmDiffCur.IsItmLeftRotating();
                }
            break;
            case RTSInputContext.CAM_ZOOM:
                Vector2 scrnPosAvg = Vector2.zero;
                scrnPosAvg = input.scrnPosCurNormalizedAvg; //.. Normalized here due to look up matrix in zoomCam is based normalized screen space.
                // The right camera's origin is shifted into its own half. For example, x = 0.75
                // becomes 0.25, and CamZoomSet then doubles it back to 0.5.
                if(mCamIdxCur == 1) scrnPosAvg.x -= 0.5f;
                CamZoomSet(mCamLR[mCamIdxCur], input.deltaRange, scrnPosAvg);
            break;
            case RTSInputContext.CAM_PAN:
                mCamLR[mCamIdxCur].PanUpdate(-input.deltaMove);
                break;
        }
    }

    private IEnumerator StateIdle(){
		while(mState.isUpdating){
			yield return new WaitForEndOfFrame();
		}
	}
	
	private IEnumerator StateGame(){
		while(mState.isUpdating){
			yield return new WaitForEndOfFrame();
		}
	}
	
	private IEnumerator StateNext(){
        // The transition time is multiplied by vel, so the curve runs from 0 to 1 over mTransDur.
        float vel = 1f / mTransDur;

        if(OnItmNxt != null) OnItmNxt(string.Empty, "-/-");

        if (mItmDiffCur != null){
            // The outgoing item spins and shrinks before it is hidden; only after that is the next
            // item pulled from the collection.
            mItmDiffCur.trackBallRotateEnable = false; //Disable inputs
            mItmDiffCur.ItmCurRotationGet();
            yield return StartCoroutine(UtilCoroutine.ExecuteWithDurationSmooth(mTransDur, OnTransition, new object[]{ vel, true }));
            mItmDiffCur.gameObject.SetActive(false);
        }
        
        // A null item means the collection is exhausted, so the game goes to StateDone instead of
        // StateGame.
        if ((mItmDiffCur = mItmCollection.ItmNxtGet()) != null){
            if(OnItmNxt != null) OnItmNxt(mItmDiffCur.itmName, mItmDiffCur.lblFound);
            
            //cam reset
            for(int ii = 0; ii < mCamLR.Length; ii++){
                mCamLR[ii].Reset();
            }

            yield return StartCoroutine(UtilCoroutine.ExecuteWithDurationSmooth(mTransDur, OnTransition, new object[]{ vel, false }));
			mState.nextState = STATE.StateGame;
        }else{
            mState.nextState = STATE.StateDone;
        }

        while(mState.isUpdating){
			yield return new WaitForEndOfFrame();
		}
	}

    private IEnumerator StateDone(){
        //All items are searched.
        if(OnItmAllDone != null){
            OnItmAllDone();
        }

        while(mState.isUpdating){
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// The param array is { vel, isLeaving }; isLeaving true means leaving and false means arriving.
    /// </summary>
    private void OnTransition(float curT, bool isDone, object[] param){
        float vel = (float) param[0];
        bool isLeaving = (bool) param[1];
        float val = mCurve.Evaluate(curT * vel);

        mItmDiffCur.scale = (isLeaving) ? 1f - val : val;
        // When leaving, the spin uses a quarter-speed curve, so the extra spin grows more slowly
        // than the shrink.
        if(isLeaving) val = mCurve.Evaluate(curT * vel * 0.25f);
        // The trackball is re-enabled only on the last transition tick.
        mItmDiffCur.trackBallRotateEnable = isDone;
        if(!isLeaving){
            mItmDiffCur.rotation = val * 720; 
        }else{
            mItmDiffCur.rotationAdd = val * 1500; 
        }
        
    }

    void CamZoomSet(CamOrthoZoom cam, float zoomVal, Vector2 origin){
        // origin.x is scaled from half-screen space back to 0..1 for the camera's own viewport,
        // and the zoom delta is multiplied by 300.
        cam.TranslateScaleUpdate(zoomVal * 300, new Vector2(origin.x / 0.5f, origin.y));
    }
}
