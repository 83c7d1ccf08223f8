/*
 * Fades a window through the _Fade value of its shared materials. During the fade it switches
 * opaque-layer renderers to a blending shader. OnInit collects the distinct materials, plus the
 * renderers and materials on the opaque layer. OpaqueShaderSetup moves those renderers to the
 * transparent or opaque layer and swaps their materials' shader.
 */
using UnityEngine;
using System.Collections.Generic;

using Activate.Unity.Util;

public class WndTransitionFadeMat : WndTransitionEffect
{
    [SerializeField]
    private LayerMask mLayerTransparent;

    [SerializeField]
    private LayerMask mLayerOpaque;

    private Material[] mMats;

    private Renderer[] mOpaqueObjs;

    private Material[] mOpaqueMats;

    private bool mSetShader;

    /// <summary>
    /// Static, so each shader is loaded from Resources once for all instances.
    /// </summary>
    private static Shader mOriShadeTransparent;
    
    private static Shader mOriShaderOpaque;

    public override void OnInit()
    {
        if (mOriShadeTransparent == null)
        {
            mOriShadeTransparent = Resources.Load("Shaders/tk2dVertexBlendTint") as Shader;
        }
        if (mOriShaderOpaque == null)
        {
            mOriShaderOpaque = Resources.Load("Shaders/tk2dVertexSolidTint") as Shader;
        }

        List<Renderer> opaqueObjs = new List<Renderer>();
        List<Material> opaqueMats = new List<Material>();
        List<Material> mats = new List<Material>();

        Renderer[] chdRends = GetComponentsInChildren<Renderer>(true);
        
        for (int i = 0; i < chdRends.Length; i++)
        {
            Material curRendMaterial = chdRends[i].sharedMaterial;

            if (!mats.Contains(curRendMaterial)) mats.Add(curRendMaterial);

            // Matches only when the object's single layer bit equals the whole opaque mask, so a
            // mask holding several layers matches nothing.
            if (1 << chdRends[i].gameObject.layer == mLayerOpaque)
            {
                if (!opaqueMats.Contains(curRendMaterial)) opaqueMats.Add(curRendMaterial);
                opaqueObjs.Add(chdRends[i]);
            }
        }

        mMats = mats.ToArray();
        mOpaqueObjs = opaqueObjs.ToArray();
        mOpaqueMats = opaqueMats.ToArray();
    }

    public override void OnTransitionBegin(bool transIn)
    {
        OpaqueShaderSetup(transIn);
    }

    public override void OnTransitionUpdate(bool transIn, float curRatio)
    {
        float t = !transIn ? 1f - curRatio : curRatio;

        // The fade runs 1.5 times faster than the ratio and holds at 1 from ratio 2/3 on; ratio
        // 0.4 gives 0.6.
        float v = Mathf.Clamp(t * 1.5f, 0f, 1f);


        // In: the opaque set starts transparent from Begin and returns to its opaque shader once v
        // reaches 1. Out: it starts opaque and turns transparent the first time v falls below 1.
        // mSetShader allows one switch, and OpaqueShaderSetup clears it, so Begin re-arms it.
        if (transIn)
        {
            if (!mSetShader && v >= 1f)
            {
                OpaqueShaderSetup(false);
                mSetShader = true;
            }
        }
        else
        {
            if (!mSetShader && v < 1f)
            {
                OpaqueShaderSetup(true);
                mSetShader = true;
            }
        }

        for (int i = 0; i < mMats.Length; i++)
        {
            if (v >= 1f) v = 1f;
            // These are shared materials, so every renderer that uses them fades too.
            mMats[i].SetColor("_GlobalTint", Color.white);
            mMats[i].SetFloat("_Fade", v);
        }
    }

    public override void OnTransitionEnd(bool transIn)
    {
    }

    private void OpaqueShaderSetup(bool isTransparent)
    {
        LayerMask lyr = mLayerOpaque;
        Shader shd = mOriShaderOpaque;

        if (isTransparent)
        {
            lyr = mLayerTransparent;
            shd = mOriShadeTransparent;
        }

        for (int i = 0; i < mOpaqueObjs.Length; i++)
        {
            mOpaqueObjs[i].gameObject.layer = Util.LayerValueToIdx(lyr);
        }
        for (int i = 0; i < mOpaqueMats.Length; i++)
        {
            mOpaqueMats[i].shader = shd;
        }

        mSetShader = false;
    }
}
