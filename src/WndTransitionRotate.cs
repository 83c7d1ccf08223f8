/*
 * Spins the window two full turns about z, from 720 degrees at ratio 0 to none at 1, mirrored on
 * the way out. Ratio 0.25 on the way in gives 540 degrees.
 */
using UnityEngine;

public class WndTransitionRotate : WndTransitionEffect 
{
    public override void OnInit()
    {}

    public override void OnTransitionBegin(bool transIn)
    {
        mTransform.localRotation = Quaternion.identity;
    }

    public override void OnTransitionUpdate(bool transIn, float curRatio)
    {
        float deg = 360 * 2f;

        if (!transIn) curRatio = 1f - curRatio;
        
        mTransform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, (1f - curRatio) * deg));
    }

    public override void OnTransitionEnd(bool transIn)
    {
        mTransform.localRotation = Quaternion.identity;
    }
}
