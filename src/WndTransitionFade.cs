/*
 * Fades every tk2d sprite and text mesh under the window, inactive ones included, by writing only
 * their alpha. Begin and end set an exact 0 or 1. Updates use the ratio directly for an
 * in-transition and 1 minus it for an out, so ratio 0.3 on the way out gives alpha 0.7.
 */
using UnityEngine;

public class WndTransitionFade : WndTransitionEffect 
{
    private tk2dBaseSprite[] mSprites;
    private tk2dTextMesh[] mText;

    public override void OnInit()
    {
        mSprites = GetComponentsInChildren<tk2dBaseSprite>(true);
        mText = GetComponentsInChildren<tk2dTextMesh>(true);
    }

    public override void OnTransitionBegin(bool transIn)
    {
        float alpha = transIn ? 0 : 1;
        AlphaSet(alpha);
    }

    public override void OnTransitionUpdate(bool transIn, float curRatio)
    {
        if (!transIn) curRatio = 1f - curRatio;

        AlphaSet(curRatio);
    }

    public override void OnTransitionEnd(bool transIn)
    {
        float alpha = transIn ? 1 : 0;
        AlphaSet(alpha);
    }

    private void AlphaSet(float alpha)
    {
        for (int i = 0; i < mSprites.Length; i++)
        {
            tk2dBaseSprite curSprite = mSprites[i];
            Color curColor = curSprite.color;

            curColor.a = alpha;
            curSprite.color = curColor;
        }
        for (int i = 0; i < mText.Length; i++)
        {
            tk2dTextMesh curItm = mText[i];
            Color curColor = curItm.color;

            curColor.a = alpha;
            curItm.color = curColor;
            // Text meshes need Commit to rebuild with the new color.
            curItm.Commit();
        }
    }
}
