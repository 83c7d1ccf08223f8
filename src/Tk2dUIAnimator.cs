/*
 * Plays an entrance animation on a tk2d UI element and on every tk2dSprite and tk2dTextMesh under
 * it. The ANIM_TYPE flags in mAnimType pick which properties follow the AnimationCurve: position,
 * scale, alpha, a tint of the first sprite's colour, or a white-to-black colour. AnimateIn sets
 * the starting state, waits out the delay, then lets Util.ExecuteWithDuration drive a callback.
 * Both coroutine handles are kept, so a new call or a disable can stop the run.
 */
using UnityEngine;
using System.Collections;
using System;

public class Tk2dUIAnimator : MonoBehaviour
{
    [Flags]
    public enum ANIM_TYPE
    {
        ALPHA               = 1 << 0
      , MOVE                = 1 << 1
      , SCALE               = 1 << 2
      , COLOR               = 1 << 3
      , COLOR_ADD           = 1 << 4

      ,All                  = ~0
    }

    private Transform mTransform;
    public Transform transform { get { return mTransform; } }

    private tk2dUIItem mUiItm;
    public tk2dUIItem uiItm { get { return mUiItm; } }   
    tk2dSprite[] mSprites;
    tk2dTextMesh[] mLbls;

    private Vector3 mDesiredPos;

    Coroutine mAnimRoutine;
    Coroutine mAnimFade;

    [EnumFlag()]
    [SerializeField]
    ANIM_TYPE mAnimType = ANIM_TYPE.ALPHA;
    public ANIM_TYPE animatorTypes { get { return mAnimType; } set { mAnimType = value; } }

    Color mOriColor = Color.white;

    public Vector3 desiredPos { get { return mDesiredPos; } set { mTransform.localPosition = value; mDesiredPos = value; } }
    public Vector3 desiredPosWorld { get { return mTransform.parent.TransformPoint( mDesiredPos ); } }

    void Awake()
    {
        Init();
    }

    void Init()
    {
        // The guard makes Init run once, whether Awake or AnimateIn gets here first. Init needs at
        // least one tk2dSprite, because mOriColor is read from the first one.
        if( mTransform != null ) return;

        mTransform = GetComponent<Transform>();
        mUiItm = GetComponent<tk2dUIItem>();
        mSprites = GetComponentsInChildren<tk2dSprite>();
        mLbls = GetComponentsInChildren<tk2dTextMesh>();

        mOriColor = mSprites[0].color;

        mDesiredPos = mTransform.localPosition;
    }

    void OnDisable()
    {
        StopAnimRoutine();
    }

    public void AnimateIn( float dur, float delay, Vector3 dirToMove, AnimationCurve curve )
    {
        // Coroutines cannot be started on an inactive GameObject, so the call does nothing in that
        // case.
        if( !gameObject.activeInHierarchy ) return;
        Init();
        StopAnimRoutine();
        mAnimRoutine = StartCoroutine( AnimateInCoroutine( dur, delay, dirToMove, curve ) );
    }

    IEnumerator AnimateInCoroutine( float dur, float delay, Vector3 dirToMove,  AnimationCurve curve )
    {
        Vector3 startPos = Vector3.zero;

        if( MaskEval( ANIM_TYPE.MOVE ) == true )
        {
            // Example: mDesiredPos (0,0,0) and dirToMove (0,100,0) start the item at (0,-100,0).
            // Later, evalT 0.5 puts it at (0,-50,0) and evalT 1 puts it at the desired position.
            startPos = mDesiredPos - dirToMove;
            mTransform.localPosition = startPos;
        }

        if( MaskEval( ANIM_TYPE.ALPHA ) == true )
        {
            // Alpha and tint are set before the delay, so the item stays hidden, or at its
            // original colour, while it waits; scale is not reset here.
            AlphaSet( 0.0F );
        }

        if( MaskEval( ANIM_TYPE.COLOR ) == true )
        {
            ColorTintSet( 1.0F );
        }

        float suspend = 0;
        // The delay is counted in Time.smoothDeltaTime per frame; a delay of zero or less skips
        // the wait.
        while( suspend < delay )
        {
            suspend += Time.smoothDeltaTime;
            yield return new WaitForEndOfFrame();
        }
            
        // Dividing by dur maps curT from 0..dur onto 0..1 of the curve; for example, dur 0.5 and
        // curT 0.25 sample the curve at 0.5.
        float velCurve = 1.0F / dur;
        Action<float> OnAnimateIn  = ( curT ) =>
        {
            float evalT = curve.Evaluate( velCurve * curT );

            if( MaskEval( ANIM_TYPE.MOVE ) == true )
            {
                float tt = evalT;
                mTransform.localPosition = startPos + dirToMove * tt;
            }

            if( MaskEval( ANIM_TYPE.SCALE ) == true )
            {
                mTransform.localScale = new Vector3( evalT, evalT, evalT );
            }

            if( MaskEval( ANIM_TYPE.ALPHA ) == true )
            {
                AlphaSet( evalT );
            }

            if( MaskEval( ANIM_TYPE.COLOR ) == true )
            {
                ColorTintSet( evalT );
            }

            if( MaskEval( ANIM_TYPE.COLOR_ADD ) == true )
            {
                ColorAddSet( 1.0F - evalT );
            }
        };

        // Stored because this inner coroutine runs separately from mAnimRoutine and must be
        // stopped on its own.
        mAnimFade = StartCoroutine( Util.ExecuteWithDuration( dur, OnAnimateIn ) );
        yield return mAnimFade;
    }

    void StopAnimRoutine()
    {
        // StopCoroutine is skipped while the object is inactive, since Unity already ends a
        // behaviour's coroutines when its GameObject deactivates; the handles are cleared either
        // way.
        if( mAnimRoutine != null && gameObject.activeInHierarchy ) StopCoroutine( mAnimRoutine );
        if( mAnimFade != null && gameObject.activeInHierarchy ) StopCoroutine( mAnimFade );
        mAnimRoutine = null;
        mAnimFade = null;
    }

    bool MaskEval( ANIM_TYPE mask )
    {
        // Every bit of mask must be present. With mAnimType set to ALPHA|MOVE (3), MOVE gives 3&2
        // = 2 and passes, while SCALE gives 3&4 = 0 and fails.
        return ( mAnimType & mask ) == mask;
    }

    void AlphaSet( float a )
    {
        for( int i = 0; i < mSprites.Length; ++i )
        {
            tk2dSprite spr = mSprites[ i ];
            Color col = spr.color;
            col.a = a;
            spr.color = col;
        }

        if(mLbls != null )
        {
            for( int i = 0; i < mLbls.Length; ++i )
            {
                tk2dTextMesh lbl = mLbls[i];
                Color col = lbl.color;
                col.a = a;
                lbl.color = col;
            }
        }
    }

    void ColorTintSet( float multiplier )
    {
        // Every sprite and label is tinted from mOriColor rather than from its own colour, and
        // each keeps its current alpha.
        for( int i = 0; i < mSprites.Length; ++i )
        {
            tk2dSprite spr = mSprites[ i ];
            if( spr == null ) continue;

            Color col = mOriColor * multiplier;
            col.a = spr.color.a;
            spr.color = col;
        }

        for( int i = 0; i < mLbls.Length; ++i )
        {
            tk2dTextMesh lbl = mLbls[i];

            Color col = mOriColor * multiplier;
            col.a = lbl.color.a;
            lbl.color = col;
        }
    }

    void ColorAddSet( float multiplier )
    {
        for( int i = 0; i < mSprites.Length; ++i )
        {
            tk2dSprite spr = mSprites[ i ];
            // RGB is white at multiplier 1 and black at 0; alpha is kept.
            Color col = Color.white * multiplier;
            col.a = spr.color.a;
            spr.color = col;
        }

        for( int i = 0; i < mLbls.Length; ++i )
        {
            tk2dTextMesh lbl = mLbls[i];
            Color col = Color.white * multiplier;
            col.a = lbl.color.a;
            lbl.color = col;
        }
    }

}
