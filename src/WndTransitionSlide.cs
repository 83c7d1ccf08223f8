/*
 * Slides the window in from beyond the left screen edge to its position captured at OnInit, or out
 * past the right edge. OnTransitionBegin works out the start x and the distance from the base
 * sprite's width and anchor. Each update places the window at the start plus an eased share of
 * that distance.
 */
using UnityEngine;
using Activate.Unity.Util;
public class WndTransitionSlide : WndTransitionEffect 
{
    [SerializeField]
    private tk2dSlicedSprite mSpriteBase;

    private float mStartPos;
    private float mDelta;

    private Vector3 mOriPosLocal = Vector3.zero;

    public override void OnInit()
    {
        mOriPosLocal = mTransform.localPosition;
    }

    public override void OnTransitionBegin(bool transIn)
    {
        // Centre anchors use half the sprite width. Left and right anchors use the full width or
        // zero, depending on direction, scaled by the sprite's texel size.
        float f = mSpriteBase.dimensions.x * 0.5f;

        switch (mSpriteBase.anchor)
        {
            case tk2dBaseSprite.Anchor.LowerLeft:
            case tk2dBaseSprite.Anchor.MiddleLeft:
            case tk2dBaseSprite.Anchor.UpperLeft:
                {
                    if (transIn) f = mSpriteBase.dimensions.x;
                    else f = 0f;
                }
                break;

            case tk2dBaseSprite.Anchor.LowerRight:
            case tk2dBaseSprite.Anchor.MiddleRight:
            case tk2dBaseSprite.Anchor.UpperRight:
                {
                    if (transIn) f = 0f;
                    else f = mSpriteBase.dimensions.x;
                }
                break;
            }

        Rect extent = mUiCam.ScreenExtents;
        float exitOffset = mSpriteBase.CurrentSprite.texelSize.x * f;

        Vector3 xPos = mOriPosLocal;

        if (transIn)
        {
            mStartPos = extent.xMin - exitOffset;
            mDelta = xPos.x - mStartPos;
        }
        else
        {
            xPos.x = extent.xMax + exitOffset;
            mStartPos = mOriPosLocal.x;
        }
        mDelta = xPos.x - mStartPos;
    }

    public override void OnTransitionUpdate(bool transIn, float curRatio)
    {
        // The eased ratio is 1.008 − e^(−5r): r 0 gives 0.008, r 0.5 about 0.926 and r 1 about
        // 1.001. The move covers most of the distance early and ends just past the target.
        curRatio = -Mathf.Exp(-curRatio*5f) + 1.008f;

        Vector3 localPosCur = mTransform.localPosition;
        localPosCur.x = mStartPos + curRatio * mDelta;
        mTransform.localPosition = localPosCur;

        if (transIn)
        {
            curRatio = Math.CalcRelativeRatio(0.6f, 1f, curRatio);
        }
        else
        {
            curRatio = Math.CalcRelativeRatio(0f, 0.75f, curRatio);
        }
    }

    public override void OnTransitionEnd(bool transIn)
    {
    }
}
