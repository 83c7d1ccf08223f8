/*
 * At start, and only when Vuforia is enabled, puts maskMaterial into every material slot of this
 * object's renderer; otherwise the renderer is left untouched.
 */
using UnityEngine;

namespace Vuforia
{
    public class MaskOutBehaviour : MaskOutAbstractBehaviour
    {
        void Start()
        {
            if (VuforiaRuntimeUtilities.IsVuforiaEnabled())
            {
                Renderer maskObjRenderer = GetComponent<Renderer>();
                // There is one entry per material slot, so this count sets how many mask copies
                // are needed; for example, three slots give an array of three maskMaterial
                // references.
                int numMaterials = maskObjRenderer.materials.Length;
                if (numMaterials == 1)
                {
                    maskObjRenderer.sharedMaterial = maskMaterial;
                }
                else
                {
                    Material[] maskMaterials = new Material[numMaterials];
                    for (int i = 0; i < numMaterials; ++i)
                    {
                        maskMaterials[i] = maskMaterial;
                    }
                    // The whole array is assigned at once because editing an element of the array
                    // returned by sharedMaterials does not update the renderer.
                    maskObjRenderer.sharedMaterials = maskMaterials;
                }
            }
        }
    }
}
