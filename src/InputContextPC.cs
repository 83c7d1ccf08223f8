/*
 * Mouse-and-keyboard counterpart of the touch context. It drives an InputFilter, maps the filter's
 * state to an RTS context, and then layers axis input on top. In Evaluate, the scroll wheel gives
 * CAM_ZOOM only when the context is idle or unmapped. A nonzero Rotate axis then overrides any
 * context with ROTATE, and a DROP with enough screen movement becomes SWIPE_RELEASE. deltaRange
 * holds the zoom or rotate amount for the current frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class InputContextPC : InputContext<RTSInputContext>
{
    private Dictionary<InputFilter.INPUT_STATE, RTSInputContext> mInputMap = new Dictionary<InputFilter.INPUT_STATE, RTSInputContext>();

    private InputFilter mInputFilter;
    private float mDeltaRangeCur;

	// Use this for initialization
	public InputContextPC()
    {
        mInputFilter = new InputFilter();
        mInputFilter.dragVel = 1.0f;

        mInputMap.Add( InputFilter.INPUT_STATE.IDLE, RTSInputContext.IDLE );
        // TAP maps to TOUCH_BEGIN here; selection comes from RELEASE.
        mInputMap.Add( InputFilter.INPUT_STATE.TAP, RTSInputContext.TOUCH_BEGIN );
        mInputMap.Add( InputFilter.INPUT_STATE.HOLD_BEGIN,RTSInputContext.HOLD_BEGIN );
        mInputMap.Add( InputFilter.INPUT_STATE.DRAG_BEGIN, RTSInputContext.DRAG_BEGIN );
        mInputMap.Add( InputFilter.INPUT_STATE.DRAG, RTSInputContext.DRAG );
        mInputMap.Add( InputFilter.INPUT_STATE.DROP, RTSInputContext.DROP );
        mInputMap.Add( InputFilter.INPUT_STATE.DRAG2, RTSInputContext.CAM_PAN );
        mInputMap.Add( InputFilter.INPUT_STATE.RELEASE, RTSInputContext.SELECT );
	}

    public override Vector2 scrnPosCur
    {
        get
        {
          return  mInputFilter.scrnPosCur;
        }
    }

    public override Vector2 scrnPosCurNormalized
    {
        get
        {
            return  mInputFilter.ScrnPosNormalizedGet( mInputFilter.scrnPosCur );
        }
    }

    public override Vector2 scrnPosCurNormalizedAvg
    {
        get
        {
            // Same value as scrnPosCurNormalized; no averaging happens on this path.
            return  mInputFilter.ScrnPosNormalizedGet( mInputFilter.scrnPosCur );
        }
    }

    public override Vector2 deltaMove
    {
        get
        {
            return mInputFilter.scrnMoveDelta;
        }
    }

    public override float deltaRange
    {
        get
        {
            return mDeltaRangeCur;
        }
    }

    public override Vector3 accelCur
    {
        get
        {
            Vector3 accel = Vector3.zero;
            // Keyboard axes stand in for accelerometer tilt, with x from Horizontal, y from
            // Vertical and z left at 0.
            accel.x = Input.GetAxis("Horizontal");
            accel.y =  Input.GetAxis("Vertical");
            return accel;
        }
    }

    public override Vector2 swipeVel{ 
        get
        {
            return mInputFilter.scrnMoveDelta;
        }
    }

    public override void Evaluate()
    {
        mInputFilter.Update();

        mContextCur = RTSInputContext.INVALID;
        // Cleared every frame so a zoom or rotate amount applies only on frames where its axis is
        // nonzero.
        mDeltaRangeCur = 0;
        if( mInputMap.ContainsKey( mInputFilter.curState ) ) 
        {
            mContextCur = mInputMap[ mInputFilter.curState ];
        }

        float scrollWheel = 0;
        // Scroll zoom is only considered when nothing else is mapped, so it does not replace a
        // drag or drop.
        if( mContextCur == RTSInputContext.IDLE || mContextCur == RTSInputContext.INVALID )
        {
            scrollWheel = Input.GetAxis("Mouse ScrollWheel");
            if( scrollWheel != 0 )
            {
                // For example, a scroll axis value of 0.1 gives deltaRange 0.025.
                mDeltaRangeCur = scrollWheel * .25f;
                mContextCur = RTSInputContext.CAM_ZOOM;
            }
        }

        // Checked unconditionally after zoom, so a nonzero Rotate axis wins over every other
        // context, CAM_ZOOM included; an axis value of 1 gives deltaRange 0.01.
        scrollWheel = Input.GetAxis("Rotate");
        if( scrollWheel != 0 )
        {
            mDeltaRangeCur = scrollWheel * .01f;
            mContextCur = RTSInputContext.ROTATE;
        }

        if( mContextCur == RTSInputContext.DROP )
        {
            Vector2 delta = mInputFilter.scrnMoveDelta;
            // The horizontal threshold is twice the vertical one: a move delta of (0, 0.006)
            // counts as a swipe, while (0.008, 0) does not.
            if( Mathf.Abs( delta.x ) > 0.01f || Mathf.Abs( delta.y ) > 0.005f )
            {
                mContextCur = RTSInputContext.SWIPE_RELEASE;
            }
        }
    }

    public override void Reset()
    {
        // Only the context is cleared; deltaRange is recomputed on the next Evaluate anyway.
        mContextCur = RTSInputContext.INVALID;
    }

    public override void OnGUIDebug()
    {
        base.OnGUIDebug();
        GUI.Label( new Rect(0,25, 400, 50 ), "INPUT FILTER:"+ mInputFilter.curState );
    }
}
