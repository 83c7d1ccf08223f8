/*
 * Drives a timed in or out transition for a window and every WndTransitionEffect in its children.
 * StartTransition activates the object and starts a coroutine that resets the transform, notifies
 * the begin event and effects, and disables all child colliders. For mDuration it feeds an eased
 * 0-to-1 ratio to the update event and effects. It then restores colliders, notifies end, and
 * deactivates the object after an out-transition.
 */
using UnityEngine;
using System;
using System.Collections;

public class WndTransition : MonoBehaviour 
{
    public event Action<bool> mOnTransitionBegin;
    public event Action<bool, float> mOnTransitionUpdate;
    public event Action<bool> mOnTransitionEnd;

    public float duration
    {
        set { mDuration = value; }
    }

    /// <summary>
    /// Hides Component.transform with the cached value, which is null until Init has run.
    /// </summary>
    public Transform transform
    {
        get { return mTransform; }
    }

    [SerializeField]
    private float mDuration = 1f;
    
    private Transform mTransform;
    private bool mIsTransitioning = false;
    private WndTransitionEffect[] mTransitions;
    private Vector3 mOriPosLocal = Vector3.zero;

    private void Awake()
    {
        Init();
    }

    private void Init()
    {
        // Init runs only once, so OnItmUpdate may call it before Awake without repeating the
        // effects' Init.
        if (mTransform != null) return;

  		mTransform = GetComponent<Transform>();
        mTransitions = GetComponentsInChildren<WndTransitionEffect>();
        foreach (WndTransitionEffect curTrans in mTransitions)
        {
            curTrans.Init();
        }
    }

    public void OnItmUpdate(tk2dTextMesh lbl)
    {
        Init();

        foreach (WndTransitionEffect curTrans in mTransitions)
        {
            curTrans.OnItmUpdate(lbl);
        }
    }

    public void OnItmUpdate(tk2dBaseSprite sprite)
    {
        Init();

        foreach (WndTransitionEffect curTrans in mTransitions)
        {
            curTrans.OnItmUpdate(sprite);
        }
    }

    public void StartTransition(bool transIn)
    {
        // A request made during a transition is dropped, not queued.
        if (mIsTransitioning) return;

        gameObject.SetActive(true);        

        mOriPosLocal = mTransform.localPosition;
        mIsTransitioning = true;

        StartCoroutine(OnTransition(transIn));
    }

    private IEnumerator OnTransition(bool transIn)
    {
        mTransform.localScale = Vector3.one;
        mTransform.localRotation = Quaternion.identity;
        mTransform.localPosition = mOriPosLocal;

        if (mOnTransitionBegin != null) mOnTransitionBegin(transIn);
        foreach (WndTransitionEffect curTrans in mTransitions)
        {
            curTrans.OnTransitionBegin(transIn);
        }

        // Colliders, inactive ones included, are turned off while the window animates, so it takes
        // no hits. Each collider's own enabled flag is saved and put back afterwards.
        Collider[] cols = GetComponentsInChildren<Collider>(true);
        bool[] colStates = new bool[cols.Length];

        for (int i = 0; i < cols.Length; i++)
        {
            colStates[i] = cols[i].enabled;    
            cols[i].enabled = false;           
        }

        Action<float> TransitionUpdate = new Action<float>((float curT) =>
        {
            // The eased ratio is (sin(πt − π/2) + 1) / 2, slow at both ends: t 0 gives 0, t 0.5
            // gives 0.5 and t 1 gives 1.
            float t = curT / mDuration;
            
            // Smoothly transition

            // 0 ~ 1
            float f = (Mathf.Sin(Mathf.PI * t - (Mathf.PI * 0.5f)) + 1f) * 0.5f;
                    
            if (mOnTransitionUpdate != null) mOnTransitionUpdate(transIn, f);

            foreach (WndTransitionEffect curTrans in mTransitions)
            {
                curTrans.OnTransitionUpdate(transIn, f);
            }
        });

        yield return StartCoroutine(Util.ExecuteWithDuration(mDuration, TransitionUpdate));
        
        for (int i = 0; i < cols.Length; i++)
        {
            cols[i].enabled = colStates[i];
        }

        // The flag is cleared before the end callbacks, so an end handler may start a new
        // transition. Effects end before the event fires, the reverse of the begin order.
        mIsTransitioning = false;
        
        foreach (WndTransitionEffect curTrans in mTransitions)
        {
            curTrans.OnTransitionEnd(transIn);
        }
        if (mOnTransitionEnd != null) mOnTransitionEnd(transIn);

        if (!transIn) gameObject.SetActive(false);
    }
}
