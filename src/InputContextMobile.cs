/*
 * Turns touch gestures into RTS input contexts. It owns an InputFilterTouch and passes position
 * and movement queries straight to it. Each Evaluate advances the filter, then looks up the
 * filter's state in a fixed table to set the current context. Swipe velocity arrives through the
 * filter's swipe callback and is kept until Reset or the next swipe. Evaluate also disables the
 * tk2dUIManager instance while the filter reports TOUCH2BEGIN and enables it again in every other
 * state.
 */
using UnityEngine;
using System.Collections.Generic;

public class InputContextMobile : InputContext<RTSInputContext>
{
    private InputFilterTouch mInputTouch;
    /// <summary>
    /// Touch states missing from this table, such as TOUCH2BEGIN, give INVALID in Evaluate.
    /// </summary>
    private Dictionary<InputFilterTouch.TOUCH_STATE, RTSInputContext> mInputMap = new Dictionary<InputFilterTouch.TOUCH_STATE, RTSInputContext>();
    private Vector2 mSwipeDelta = Vector2.zero;

	// Use this for initialization
	public InputContextMobile()
    {
        mInputTouch = new InputFilterTouch();
        // The callback is the only place mSwipeDelta is updated from touch input, so swipeVel
        // reflects the most recent swipe the filter reported.
        mInputTouch.mOnSwipe += OnSwipe;
        mInputTouch.velPinch = 1.0f;
        mInputTouch.velRotate = 1.0f;
        mInputTouch.velDrag = 1.0f;

        mInputMap.Add( InputFilterTouch.TOUCH_STATE.IDLE, RTSInputContext.IDLE );
        mInputMap.Add( InputFilterTouch.TOUCH_STATE.TOUCHBEGIN, RTSInputContext.TOUCH_BEGIN);
        mInputMap.Add( InputFilterTouch.TOUCH_STATE.HOLD_BEGIN, RTSInputContext.HOLD_BEGIN);
        mInputMap.Add( InputFilterTouch.TOUCH_STATE.DRAG_BEGIN, RTSInputContext.DRAG_BEGIN);
        mInputMap.Add( InputFilterTouch.TOUCH_STATE.DRAG, RTSInputContext.DRAG);
        mInputMap.Add( InputFilterTouch.TOUCH_STATE.DROP ,RTSInputContext.DROP);
        mInputMap.Add( InputFilterTouch.TOUCH_STATE.SWIPE, RTSInputContext.SWIPE_RELEASE );
        mInputMap.Add( InputFilterTouch.TOUCH_STATE.DOUBLE_DRAG, RTSInputContext.CAM_PAN );
        mInputMap.Add( InputFilterTouch.TOUCH_STATE.ROTATE, RTSInputContext.ROTATE );
        mInputMap.Add( InputFilterTouch.TOUCH_STATE.PINCH, RTSInputContext.CAM_ZOOM );
		// HOLD_RELEASE and TAP both map to SELECT, so the context alone does not tell them apart.
		mInputMap.Add( InputFilterTouch.TOUCH_STATE.HOLD_RELEASE, RTSInputContext.SELECT );
        mInputMap.Add( InputFilterTouch.TOUCH_STATE.TAP, RTSInputContext.SELECT );

		mInputMap.Add( InputFilterTouch.TOUCH_STATE.TOUCH2SWIPE, RTSInputContext.SWIPE2_RELEASE );
	}

    public override Vector2 scrnPosCur
    {
        get
        {
            return mInputTouch.tp0Pos;
        }
    }

    public override Vector2 scrnPosCurNormalized
    {
        get
        {
            return mInputTouch.ScrnPosNormalize( mInputTouch.tp0Pos );
        }
    }

    public override Vector2 scrnPosCurNormalizedAvg
    {
        get
        {
            // Uses the filter's averaged touch position rather than tp0Pos, normalized by the same
            // helper.
            return mInputTouch.ScrnPosNormalize( mInputTouch.tpPosAvg );
        }
    }

     public override Vector2 deltaMove
    {
        get
        {
            return mInputTouch.deltaMove;
        }
    }

    public override float deltaRange
    {
        get
        {
            return mInputTouch.deltaRange;
        }
    }

    public override Vector2 swipeVel{ 
        get
        {
            return mSwipeDelta;
        }
        set
        {
            mSwipeDelta = value;
        }
    }

    public override Vector3 accelCur
    {
        get
        {
            return Input.acceleration;
        }
    }

    public override void Evaluate()
    {
        mInputTouch.Update();

        // Set to INVALID first so an unmapped state never leaves the previous frame's context in
        // place.
        mContextCur = RTSInputContext.INVALID;
        
        if( mInputMap.ContainsKey( mInputTouch.curState ) ) 
        {
            mContextCur = mInputMap[ mInputTouch.curState ];
        }

        switch( mInputTouch.curState )
        {
            case InputFilterTouch.TOUCH_STATE.TOUCH2BEGIN:
				 tk2dUIManager.Instance.enabled =false;
                break;
			
			default:
				 tk2dUIManager.Instance.enabled =true;
                break;
        }
	}

    public override void Reset()
    {
        mContextCur = RTSInputContext.INVALID;
        // Evaluate never clears the swipe delta, so without Reset the last swipe would keep being
        // reported.
        mSwipeDelta = Vector2.zero;
    }

    public override void OnGUIDebug()
    {
        base.OnGUIDebug();
    }

    private void OnSwipe( Vector2 swipeDelta )
    {
        mSwipeDelta = swipeDelta;
    }
}
