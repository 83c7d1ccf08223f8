/*
 * Runs enum-keyed state machines in two ways. StateMachine<T> drives states as Unity coroutines.
 * FSM starts the IEnumerator method named by the current enum value and waits for it to end. It
 * then moves to whatever nextState holds, and repeats until the terminate flag set by Stop or
 * OnDisable is seen. StateMachineDelegate<T> instead keeps one State per enum value, stored at
 * that value's integer index. Its Update, called by the owner, runs the exit, enter and update
 * callbacks whenever nextState differs from the current state.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

//  Usage: Sample. add below functions to the StateMachine<T> monoBehaviour
//  where T: enum state
//  IEnumerator STATE_MachineStart() { Start( "state_running_START" ); yield break; } // Initialize state
//  IEnumerator STATE_MachineRunning() { yield return UpdateRoutine( DoThis ); }  // Run until state changes
//  IEnumerator STATE_MachineFinish() { ToBeDestroyed(); yield break; } // Final state

public class StateMachine<T>
{
    private T                mCurState;
    private T                mNextState;
    private T                mPrevState;
    
    private MonoBehaviour    mMono;
    private Coroutine        mCurRoutine;
    private Coroutine        mFsmRoutine;
    private bool             mTerminate;

    /// <summary>
    /// The enum check only logs, so construction goes ahead with a non-enum T. invalidState seeds
    /// all three states until Start is called.
    /// </summary>
    public StateMachine( MonoBehaviour mono, T invalidState = default(T) )
    {
        if( !typeof(T).IsEnum )
            Debug.LogError( "T must be an enumerated type" );

        mCurState = invalidState;
        mNextState = invalidState;
        mPrevState = invalidState;
        mMono = mono;
    }

    public T             nextState 
    {
        get { return mNextState; }

        // Once Stop or OnDisable has raised the terminate flag, requests are ignored until Start
        // clears it.
        set { if( !mTerminate ) mNextState = value; }
    }
    public T             prevState { get { return mPrevState; } }
    public T             curState { get { return mCurState;  } }
    /// <summary>
    /// A state coroutine can loop while this holds; it turns false once a different nextState is
    /// set or the machine is stopped.
    /// </summary>
    public bool          isUpdating { get { return mNextState.Equals( mCurState ) && !mTerminate; } }
    /// <summary>
    /// Stops any running loop and state routine first, so calling Start again restarts at state
    /// instead of running two loops.
    /// </summary>
    public void          Start( T state )
    {
        mTerminate           = false;
        mNextState           = state;
        mCurState            = mNextState;

        if( mFsmRoutine != null ) mMono.StopCoroutine( mFsmRoutine );
        if( mCurRoutine != null ) mMono.StopCoroutine( mCurRoutine );
        mFsmRoutine = mMono.StartCoroutine( FSM() );
    }
    /// <summary>
    /// Only raises the flag; the current state routine still runs to its end, after which FSM
    /// advances and leaves its loop.
    /// </summary>
    public void          Stop() { mTerminate = true; }
    public void          OnEnable()
    {
        // A current state equal to the enum default is treated as not started, so nothing is
        // resumed.
        if( !mCurState.Equals( default( T ) ) )
            Start( mCurState );
    }
    public void          OnDisable()
    {
        mTerminate           = true; 
        mNextState           = default(T);
        mCurRoutine          = null;
    }

    /// <summary>
    /// Because the coroutine is started by name, every enum member's ToString() must match an
    /// IEnumerator method on the MonoBehaviour. If nextState still equals curState when a routine
    /// ends, that state runs again. Example: in A with nextState set to B, once A returns,
    /// prevState becomes A and B's method starts.
    /// </summary>
    IEnumerator          FSM()
    {
        while(true)
        {
            // Main state
            mCurRoutine = mMono.StartCoroutine( mCurState.ToString() ); 
            yield return mCurRoutine;

            mPrevState           = mCurState;
            mCurState            = mNextState;
            
            // Post FSM cleanup
            if( mTerminate && mCurRoutine != null )
            {
                mMono.StopCoroutine( mCurRoutine );
                break;
            }
        }
        
        Debug.Log( mMono.name + " Gameobject disabled!" );
    }
}

public delegate void StateDelegate();
public class StateMachineDelegate<T>
{
    public const    int STATE_INVALID   = -1;

    State[] mStateList;
    /// <summary>
    /// Until nextState is first set, Update does nothing and curState reads as the enum value -1.
    /// </summary>
    int     mCurState                   = STATE_INVALID; 
    int     mNextState                  = STATE_INVALID;
    int     mPrevState                  = STATE_INVALID;

    public StateMachineDelegate( int maxState )
    {
        if( !typeof(T).IsEnum )
            Debug.LogError( "T must be an enumerated type" );

        mStateList = new State[maxState];
    }

    public T      curState
    { get { return (T)(object)mCurState; } }

    public T      nextState 
    {
        get { return (T)(object)mNextState; }

        set 
        {
            // The conversion assumes T's underlying type is int; an out-of-range value is logged
            // but still stored.
            int v = (int)(object)value;
            if( v < 0 || v >= mStateList.Length ) 
                Debug.LogError("INVALID STATE IDX!!");
            mNextState = v; 
        }
    }

    public T      prevState 
    { get { return (T)(object)mPrevState; } }

    public void   StatePush
    ( 
        T curState, 
        StateDelegate onEnter, StateDelegate onUpdate,
        StateDelegate onExit
    )
    {
        int idx = (int)(object)curState;
        if( idx < 0 || idx >= mStateList.Length ) 
            Debug.LogError("INVALID STATE IDX!!");
            
        // Pushing the same state again replaces its callbacks.
        mStateList[idx] = new State( onEnter, onUpdate, onExit );
    }

    /// <summary>
    /// On a change, the old state's OnExit runs (skipped from STATE_INVALID), then the new state's
    /// OnEnter and, in the same call, its OnUpdate. Example: current 0, nextState 2: exit 0,
    /// prevState 0, enter 2, update 2.
    /// </summary>
    public void   Update()
    {
        // `mNextState` is modified by somewhere
        if( mNextState != mCurState )
        {
            if( mCurState != STATE_INVALID )
                mStateList[mCurState].OnExit();

            mPrevState = mCurState;
            mCurState = mNextState;
                
            mStateList[mCurState].OnEnter();
        }

        if( mCurState != STATE_INVALID )
            mStateList[mCurState].OnUpdate();
    }
}

/// <summary>
/// The callbacks are invoked without a null check, so each one passed in must be non-null.
/// </summary>
class State
{
    private StateDelegate   mOnEnter;
    private StateDelegate   mOnUpdate;
    private StateDelegate   mOnExit;

    public State( StateDelegate onEnterCb, StateDelegate onEvolveCb, StateDelegate onExitCb )
    {
        mOnEnter = onEnterCb;
        mOnUpdate = onEvolveCb;
        mOnExit = onExitCb;
    }
    public void OnEnter()
    {
        mOnEnter();
    }
    public void OnUpdate()
    {
        mOnUpdate();
    }
    public void OnExit()
    {
        mOnExit();
    }
}
