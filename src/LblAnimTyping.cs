/*
 * Reveals each string in mContents one character at a time in a coroutine, reporting the growing
 * text and a STATE through mOnAnimate so a listener can display it. FinishCurContent works in two
 * stages: while a string is typing it completes that string, and once the string is done it lets
 * the coroutine move on to the next one. After each string, mOnContentNxt receives the next index.
 * mOnAnimateAllDone fires when the list runs out or when mSkipAll ends the run early.
 */
using System;
using System.Collections;
using UnityEngine;

public class LblAnimTyping : MonoBehaviour
{
    #region Enum and Const
    public enum STATE
    {
        NONE = -1,
        BEGIN,
        ANIMATING,
        CUR_CONTENT_DONE
    }
    #endregion

    #region  Event and Handler
    public event Action<String, STATE> mOnAnimate;
    public event Action mOnAnimateAllDone;
    public event Action<int> mOnContentNxt;
    #endregion

    #region Public Declaration
    [Multiline()]
    [SerializeField] private String[] mContents;
    public String[] contents { get { return mContents; } set { mContents = value; } }
    [SerializeField] private float mTypeSpd = 0.02F;
    /// <summary>
    /// Animate clears this at the start of every string, so only a set made after that string
    /// begins lets it advance without waiting.
    /// </summary>
    public bool continueNxt { set { mContinueNxt = value; } }
    #endregion

    #region Private Declaration
    private STATE mCurState = STATE.NONE;
    private bool mContinueNxt = false;
    private bool mFinishCurContent = false;
    public bool mSkipAll = false;
    #endregion

    #region Main

    public void AnimateBegin()
    {
        // Stopping first means a restart begins again from the first string and two coroutines
        // never type at once; mSkipAll is not reset here.
        StopAllCoroutines();
        StartCoroutine(Animate());
    }

    public void FinishCurContent()
    {
        if( mCurState == STATE.CUR_CONTENT_DONE )
        {
            mContinueNxt = true;
        }
        else
        {
            mFinishCurContent = true;
        }
    }
    #endregion

    #region Coroutine
    IEnumerator Animate()
    {
        int contentIdx = 0;
        while( contentIdx < mContents.Length )
        {
            mContinueNxt = false;
            mFinishCurContent = false;
            String curContent = mContents[ contentIdx ];
            char[] charArr = curContent.ToCharArray();
            String result = String.Empty;
            for( int i = 0; i < charArr.Length; ++i )
            {
                // Checked before each character, so an early finish takes effect only after the
                // current mTypeSpd wait.
                if( mFinishCurContent )
                {
                    mCurState = STATE.CUR_CONTENT_DONE;
                    if( mOnAnimate != null ) mOnAnimate.Invoke( curContent, mCurState );
                    break;
                }

                mCurState = STATE.ANIMATING;

                char curChar = charArr[ i ];
                result += curChar;
                if( mOnAnimate != null ) mOnAnimate.Invoke( result, mCurState );
                yield return new WaitForSeconds( mTypeSpd );
                // Skipping jumps the index past the end; the skip branch below then sets it so the
                // reported next index is the last entry.
                if( mSkipAll )
                {
                    contentIdx = mContents.Length;
                    break;
                }
            }
            mCurState = STATE.CUR_CONTENT_DONE;
            if( mOnAnimate != null ) mOnAnimate.Invoke( curContent, mCurState );
            // Polls once per frame. An empty string reaches this point without typing anything.
            while( !mContinueNxt && !mSkipAll )
            {
                yield return new WaitForEndOfFrame();
            }
            if( mSkipAll ) contentIdx = mContents.Length - 2;
            if( mOnContentNxt != null ) mOnContentNxt( contentIdx + 1 );
            if( mSkipAll ) break;

            ++contentIdx;
        }

        // An empty mContents array reaches this line at once.
        if( mOnAnimateAllDone != null ) mOnAnimateAllDone.Invoke();
    }
    #endregion

}
