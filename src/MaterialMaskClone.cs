/*
 * Replaces the materials on an object's renderers with clones that use mask shaders, leaving the
 * original materials untouched. Init gathers the distinct shared materials of renderers on the
 * opaque and transparent layers, clones each one, assigns the clones, then sets the matching
 * shader on them. Assign can later swap the same clones onto other renderers by matching their
 * original material.
 */
using UnityEngine;
using System.Collections.Generic;
using Activate.Unity;
using Activate.Unity.Util;

/// <summary>
/// To be used for mask stencil clipping to room
/// </summary>
[System.Serializable]
public class MaterialMaskClone
{
    [SerializeField]
    private Shader mShaderMaskOpaque;
    [SerializeField]
    private Shader mShaderMaskTrans;
    [SerializeField]
    private LayerMask mLayerTrans;
    [SerializeField]
    private LayerMask mLayerOpaque;

    /// <summary>
    /// Originals and clones are paired by index: mMatOpaque[i] is replaced by mMatOpaqueClone[i].
    /// </summary>
    Material[] mMatOpaque;
    Material[] mMatTrans;

    Material[] mMatOpaqueClone;
    Material[] mMatTransClone;

    public void Init(GameObject gameObj)
    {
        Renderer[] rends = gameObj.GetComponentsInChildren<Renderer>(true);

        GatherMaterials(rends);
        // Running this before the shader change works because the renderers hold the clone objects
        // themselves.
        Assign(gameObj);

        for (int im = 0; im < mMatOpaqueClone.Length; im++)
            mMatOpaqueClone[im].shader = mShaderMaskOpaque;

        for (int im = 0; im < mMatTransClone.Length; im++)
            mMatTransClone[im].shader = mShaderMaskTrans;
    }
        
    public void Assign(GameObject gameObj) { Assign(gameObj.GetComponentsInChildren<Renderer>(true)); }
    /// <summary>
    /// Checks the opaque list first. Renderers whose shared material is not a gathered original,
    /// including ones already holding a clone, are left unchanged.
    /// </summary>
    public void Assign(Renderer[] rends)
    {
        for (int irend = 0; irend < rends.Length; irend++)
        {
            Renderer rend = rends[irend];
            bool isOpaque = false;

            for (int imat = 0; imat < mMatOpaque.Length; imat++)
            {
                if (mMatOpaque[imat] == rend.sharedMaterial)
                {
                    rend.sharedMaterial = mMatOpaqueClone[imat];
                    isOpaque = true;
                    break;
                }
            }

            if (isOpaque)
                continue;
                
            for (int imat = 0; imat < mMatTrans.Length; imat++)
            {
                if (mMatTrans[imat] == rend.sharedMaterial)
                {   
                    rend.sharedMaterial = mMatTransClone[imat];
                    break;
                }
            }
        }
    }

    void GatherMaterials(Renderer[] rends)
    {
        List<Material> matOpaques = new List<Material>();
        List<Material> matTrans = new List<Material>();

        for (int irend = 0; irend < rends.Length; irend++)
        {
            Renderer rend = rends[irend];
            Material mat = rend.sharedMaterial;
            // Compared with the whole mask value, so a layer matches only a mask with that single
            // bit set; layer 8 gives 256, which matches 256 but not 256 | 512.
            int layer = 1 << rend.gameObject.layer;

            if (layer == mLayerOpaque.value)
            {
                // Removing duplicates lets renderers that share a material also share one clone.
                if (!matOpaques.Contains(mat))
                {
                    matOpaques.Add(mat);
                    Debug.Log("ADD OP:" + mat.name);
                }
            }
            else if (layer == mLayerTrans.value)
            {
                if (!matTrans.Contains(mat))
                {
                    matTrans.Add(mat);
                    Debug.Log("ADD TRANS:" + mat.name);
                }
            }
        }

        Material[] arrOpaque = matOpaques.ToArray();
        Material[] arrTrans = matTrans.ToArray();

        Material[] arrOpaqueClone = new Material[arrOpaque.Length];
        Material[] arrTransClone = new Material[arrTrans.Length];

        for (int im = 0; im < arrOpaque.Length; im++)
            arrOpaqueClone[im] = new Material(arrOpaque[im]);

        for (int im = 0; im < arrTrans.Length; im++)
            arrTransClone[im] = new Material(arrTrans[im]);

        mMatOpaqueClone = arrOpaqueClone;
        mMatTransClone = arrTransClone;

        mMatOpaque = arrOpaque;
        mMatTrans = arrTrans;
    }


}
