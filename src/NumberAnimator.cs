/*
 * Shows an integer on a tk2dTextMesh, optionally after a heading and before a suffix, either at
 * once or counting over a duration in a coroutine. mPrevValue is where each count starts. It
 * changes only on an immediate set or when a count finishes, so an interrupted count leaves it at
 * its older value.
 */
using UnityEngine;
using Activate;
using System.Collections;

[RequireComponent(typeof(tk2dTextMesh))]
public class NumberAnimator : MonoBehaviour
{

    [SerializeField]
    private string mHeading;

    private tk2dTextMesh mLbl;
    private int mPrevValue;
    private string mHeadingPost;
    private Coroutine mAnimRoutine;

    void Awake()
    {
        mLbl = GetComponent<tk2dTextMesh>();
    }

    public void ValueSet(int val, string postHeading = "")
    {
        mHeadingPost = postHeading;
        if (mAnimRoutine != null)
        {
            StopCoroutine(mAnimRoutine);
            mAnimRoutine = null;
        }
        mPrevValue = val;
        LblSet(val);
    }

    public void ValueSet(int val, float duration, string postHeading = "")
    {
        mHeadingPost = postHeading;
        if (mAnimRoutine != null)
            StopCoroutine(mAnimRoutine);
        mAnimRoutine = StartCoroutine(AnimateCount(mPrevValue, val, duration));
    }

    IEnumerator AnimateCount(int start, int end, float duration)
    {
        // setup local coroutine vars
        float vel = (end - start) / duration;
        float elapsedTime = 0.0f;
        int result = start;

        // A duration of zero or less skips the loop, so the end value is shown straight away.
        while (elapsedTime < duration)
        {
            float deltaTime = Time.smoothDeltaTime;

            // Taken before elapsed time advances, so the first frame shows start; e.g. 0 to 100
            // over 2 s shows 25 at 0.5 s, with the cast truncating.
            result = (int)(start + (vel * elapsedTime));

            elapsedTime += deltaTime;

            LblSet(result);

            yield return new WaitForEndOfFrame();
        }

        // ensure it a get set to end
        result = end;
        LblSet(result);

        mPrevValue = end;
    }

    private void LblSet(int result)
    {
        string nuStr = Util.StrNumberFormat(result);
        if (string.IsNullOrEmpty(mHeading))
        {
            mLbl.text = nuStr + mHeadingPost;
        }
        else
        {
            mLbl.text = mHeading + ": " + nuStr + mHeadingPost;
        }
    }
}
