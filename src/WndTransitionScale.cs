/*
 * Scales the window uniformly by an editor curve sampled at the ratio, or at 1 minus it when
 * leaving. Scale returns to one at the end.
 */
using UnityEngine;

public class WndTransitionScale : WndTransitionEffect 
{
    [SerializeField]
    private AnimationCurve mCurve;
    
    public override void OnInit()
    {}

    public override void OnTransitionBegin(bool transIn)
    {
    }

    public override void OnTransitionUpdate(bool transIn, float curRatio)
    {
        if (!transIn) curRatio = 1f - curRatio;

        float s = mCurve.Evaluate(curRatio);

        mTransform.localScale = new Vector3(s, s, s);
    }

    public override void OnTransitionEnd(bool transIn)
    {
        mTransform.localScale = Vector3.one;

    }

}
