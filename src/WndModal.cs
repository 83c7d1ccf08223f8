/*
 * Stacks modal windows over one shared full-screen overlay and dims what lies behind them. Awake
 * gives each window its own clones of its child materials, and the first window to wake builds the
 * static overlay object. Show pushes a window onto the front of the static linked list and
 * activates the overlay when the list was empty. It then moves the overlay to the window's parent,
 * just past the window's z. Hide removes a window and re-anchors the overlay to the new front
 * window, or hides the overlay when none remain. TintSet dims either the whole scene or only the
 * window directly under the front one.
 */
using UnityEngine;
using System.Collections.Generic;

using System.Linq;

public class WndModal : MonoBehaviour
{
    /// <summary>
    /// True only while the shared overlay exists and is active. Show and Hide keep this in step
    /// with the list being non-empty.
    /// </summary>
    public static bool isModalUp
    {
        get
        {
            return mOverlayPlane != null ? mOverlayPlane.gameObject.activeSelf : false;
        }
    }
  
    private Transform mTransform;
    private const float OVERLAY_OFFSET_Z = 0.01f;
    private static Transform mOverlayPlane;
    private static Color mAmbientColor;
    private Vector3 mOriPosLocal = Vector3.zero;    
    private Material[] mMatItms;
    private Material[] mMats;
    /// <summary>
    /// The front node is the top-most shown window, and mCurModal tracks the second node, the
    /// window just beneath it.
    /// </summary>
    private static LinkedList<WndModal> mModalList = new LinkedList<WndModal>();
    private static WndModal mCurModal;
    
    private void Awake()
    {
        // Includes inactive children, so hidden parts of the window also get cloned materials.
        Renderer[] chdRend = GetComponentsInChildren<Renderer>(true);
        GatherMaterials(chdRend);
        if (mMats != null)
        {
            // Clones line up by index with mMats, and a null shared material leaves a null slot.
            mMatItms = new Material[mMats.Length];
            for (int i = 0; i < mMats.Length; i++)
            {
                if (mMats[i] == null) continue;

                mMatItms[i] = Instantiate(mMats[i]);
                mMatItms[i].SetColor("_GlobalTint", Color.white);
            }
        }

        MaterialCloneAssign(chdRend);
        
        mTransform = GetComponent<Transform>();
        mOriPosLocal = mTransform.localPosition;
        
        // The overlay is static, so only the first window to wake builds it, and the list is reset
        // at that same moment.
        if (mOverlayPlane == null)
        {
            CreateOverlayPlane();
            ModalListClear(); 
        }
        
        // Ambient is captured only while no modal is listed, so a value already dimmed by TintSet
        // is not stored as the base.
        if (mModalList.Count == 0) mAmbientColor = RenderSettings.ambientLight;
    }

    private void GatherMaterials(Renderer[] rends)
    {
        List<Material> mats = new List<Material>();

        for (int i = 0; i < rends.Length; i++)
        {
            Material curRendMaterial = rends[i].sharedMaterial;
            
            if (!mats.Contains(curRendMaterial)) mats.Add(curRendMaterial);
        }
        mMats = mats.ToArray();
    }

    public void MaterialCloneAssign(Renderer[] rends)
    {
        for (int i = 0; i < rends.Length; i++)
        {
            // Inactive renderer objects are switched on for the swap and then switched back off,
            // so their active state ends as it was found.
            bool restore = rends[i].gameObject.activeSelf;
            if (!restore) rends[i].gameObject.SetActive(true);

            for (int idx = 0; idx < mMats.Length; idx++)
            {
                // Every renderer sharing mMats[idx] gets the clone at the same index, so later
                // tint changes touch only this window.
                if (mMats[idx] == rends[i].sharedMaterial)
                {
                    rends[i].sharedMaterial = mMatItms[idx];
                }
            }
            if (!restore) rends[i].gameObject.SetActive(false);
        }
    }

    public void ForceBuild()
    {
        Transform[] chd = GetComponentsInChildren<Transform>(true);
        // The chd array also holds this transform, which is forced active first, so its recorded
        // state is true; the saved rootActSta restores it last.
        bool rootActSta = gameObject.activeSelf;
        gameObject.SetActive(true);

        bool[] chdActSta = new bool[chd.Length];

        for (int i = 0; i < chd.Length; i++)
        {
            Transform curTran = chd[i];
            chdActSta[i] = curTran.gameObject.activeSelf;
            curTran.gameObject.SetActive(true);
        }

        // Each object gets back its own recorded activeSelf. The net effect is one activation of
        // everything, then the original states.
        for (int i = 0; i < chd.Length; i++)
        {
            Transform curTran = chd[i];
            curTran.gameObject.SetActive(chdActSta[i]);
        }
        
        gameObject.SetActive(rootActSta);
    }

    public static void ModalListClear()
    {
        mModalList.Clear();
        mCurModal = null;
    }

    public void Show()
    {
        WndModal prevModal = null;
        if (mModalList.Count == 0)
        {
            mOverlayPlane.gameObject.SetActive(true);
        }

        gameObject.SetActive(true);


        if (mModalList.Count > 0)
        {
            prevModal = mModalList.First();
        }

        // A window already at the front is not added again. Otherwise the old front becomes
        // mCurModal, the window TintSet dims.
        if (prevModal != this)
        {
            mModalList.AddFirst(this);

            mCurModal = prevModal;
        }

        Vector3 localPos = mTransform.localPosition;

        mOverlayPlane.parent = mTransform.parent;
        // The overlay shares the window's parent and sits at the window's local z plus 0.01, so a
        // window at z 5 puts it at 5.01.
        mOverlayPlane.localPosition = new Vector3(0f, 0f, localPos.z + OVERLAY_OFFSET_Z);
    }

    public void Hide()
    {
        // Hide on an empty list does nothing, while hiding a window that is not listed throws.
        if (mModalList.Count() == 0) return;

        if (mModalList.Contains(this))
        {
            mModalList.Remove(this);
        }
        else
        {
            throw new UnityException(name + " NOT IN MODAL LIST!");
        }

        if (mModalList.Count > 0)
        {
            // After removal the front entry is the new top. The overlay follows that window's z as
            // captured in Awake, not its current position.
            WndModal curModal = mModalList.First();
            // Skip(1) yields the second entry, or null when only one window remains.
            mCurModal = mModalList.Skip(1).FirstOrDefault();

            mOverlayPlane.parent = curModal.transform.parent;
            mOverlayPlane.localPosition = new Vector3(0f, 0f, curModal.mOriPosLocal.z + OVERLAY_OFFSET_Z);
        }
        else
        {
            mOverlayPlane.gameObject.SetActive(false);
            ModalListClear();
        }
    }

    public void TintSet(float tint)
    {
        
        // With zero or one window, dimming is global: ambient is scaled from the captured base and
        // the shader-wide _GlobalTint is set, so tint 0.5 halves each ambient channel. With more
        // windows, only mCurModal's cloned materials are tinted.
        if (mModalList.Count <= 1)
        {
            RenderSettings.ambientLight = mAmbientColor * tint;
            Shader.SetGlobalColor("_GlobalTint", new Color(tint, tint, tint, 1f));
        }
        else
        {
            if (mCurModal != null) mCurModal.MatGlobalTintSet(tint);
        }
    }

    private void MatGlobalTintSet(float tint)
    {
        // Writes to every clone this window owns. The call comes through the top window, but the
        // materials belong to the one beneath it.
        for (int i = 0; i < mMatItms.Length; i++)
        {
            mMatItms[i].SetColor("_GlobalTint", new Color(tint, tint, tint, 1f));
        }
    }

    private void CreateOverlayPlane()
    {
        tk2dCamera camera = tk2dCamera.Instance;
        Rect screenExt = camera.ScreenExtents;

        Mesh ovrMesh = new Mesh();

        // These are the tk2dCamera screen-extent corners in the order top-left, top-right,
        // bottom-left, bottom-right. Triangles 0,1,2 and 1,3,2 cover the rectangle.
        Vector3[] corners = new Vector3[] { new Vector3(screenExt.xMin, screenExt.yMax, 0f)
                                          , new Vector3(screenExt.xMax, screenExt.yMax, 0f)
                                          , new Vector3(screenExt.xMin, screenExt.yMin, 0f)
                                          , new Vector3(screenExt.xMax, screenExt.yMin, 0f) };
        Vector2 defUv = Vector2.zero;
        Vector2[] uvs = new Vector2[] { defUv, defUv, defUv, defUv };
        int[] tris = new int[6] { 0, 1, 2, 1, 3, 2 };

        ovrMesh.vertices = corners;
        ovrMesh.uv = uvs;
        ovrMesh.triangles = tris;

        GameObject go = new GameObject("Overlay");
        go.layer = gameObject.layer;

        mOverlayPlane = go.transform;
        mOverlayPlane.parent = mTransform.parent;
        mOverlayPlane.localPosition = new Vector3(0f, 0f, mOriPosLocal.z + OVERLAY_OFFSET_Z);

        // Only a mesh filter and a trigger box collider sized to the mesh bounds are added. The
        // overlay starts inactive until Show turns it on.
        MeshFilter ovrMeshFilter = go.AddComponent<MeshFilter>();
        ovrMeshFilter.mesh = ovrMesh;

        BoxCollider ovrBoxCollider = go.AddComponent<BoxCollider>();
        ovrBoxCollider.size = ovrMesh.bounds.size;
        ovrBoxCollider.isTrigger = true;

        go.SetActive(false);
    }
}
