/*
 * Gives each child renderer a billboard from a prefab, parented at the renderer's origin. In LOD
 * mode a new LODGroup swaps the original for the billboard at distance. Otherwise the original
 * renderer and any collider on its object are turned off, so only the billboard shows.
 */
using UnityEngine;
using Activate;

public class BillboardGroupAssign : MonoBehaviour
{
    [SerializeField]
    private GameObject mBillboardPrefab;

    [SerializeField]
    private bool mUseLOD;

    [SerializeField]
    private float mMultiplier = 1;

    private bool mAssigned;

    void OnEnable()
    {
        // This runs on the first enable only, so enabling the object again does not add another
        // billboard (and a LODGroup) for each renderer.
        if (mAssigned)
            return;
        mAssigned = true;

        // Collected before any billboard is made, so the new billboard renderers are not in this
        // array.
        Renderer[] pRenders = GetComponentsInChildren<Renderer>();
        for (int i = 0; i < pRenders.Length; i++)
        {
            Renderer pCurRend = pRenders[i];

            // instantiate thte billboard
            GameObject obj = GameObject.Instantiate(mBillboardPrefab);
            obj.SetActive(true);
            Transform inst = obj.transform;
            inst.parent = pRenders[i].transform;
            inst.localPosition = Vector3.zero;

            Billboard bb = obj.GetComponent<Billboard>();
            // Set after instantiation but before the billboard's Start, which reads these values
            // to size its quad.
            bb.rendererRef = pCurRend;
            bb.multiplier = this.mMultiplier;

            if (mUseLOD)
            {
                // The original shows while it covers more than 25% of screen height, the billboard
                // down to 1%, and below that neither shows.
                LOD lod0 = new LOD(0.25f, new Renderer[] { pCurRend, });
                LOD lod1 = new LOD(0.01f, new Renderer[] { bb.renderer });
                LODGroup lodGrp = pCurRend.gameObject.AddComponent<LODGroup>();
                lodGrp.SetLODs(new LOD[] { lod0, lod1 });
                lodGrp.RecalculateBounds();
            }
            else
            {
                // default mode - always use billboard
                pCurRend.enabled = false;

                // disable the collider
                Collider colliCur = pCurRend.gameObject.GetComponent<Collider>();
                if (colliCur != null)
                    colliCur.enabled = false;
            }
        }
    }
}
