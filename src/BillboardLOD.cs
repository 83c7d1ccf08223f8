/*
 * Switches a LODGroup between levels 0 and 1 from the main camera's orthographic size, or keeps
 * level 0 while the static ENABLE_LOD flag is off. The work only runs when the size or the flag
 * has changed since the last FixedUpdate.
 */
using UnityEngine;

public class BillboardLOD : MonoBehaviour
{
    [SerializeField] private Billboard mBill;
    float mCurOrtho = 0f;
    LODGroup mLod;

    [SerializeField]
    float mMinOrthoSize = 10f;

    static public bool ENABLE_LOD = true;
    bool mEnableLod = true;

    void Start()
    {
        mLod = GetComponent<LODGroup>();
        // Starts at the far level (1) until the first size check.
        mLod.ForceLOD(1);
    }

    void FixedUpdate()
    {
        Camera cam = Camera.main;

        if (mCurOrtho != cam.orthographicSize
            || mEnableLod != ENABLE_LOD)
        {
            mCurOrtho = cam.orthographicSize;
            int lodTarget = 1;
            // With mMinOrthoSize 10, a size of 8 gives level 0 and 12 gives level 1.
            if (mCurOrtho <= mMinOrthoSize)
                lodTarget = 0;

            if (ENABLE_LOD)
            {
                mBill.LookAtCam();
                mLod.ForceLOD(lodTarget);
            }
            else
                mLod.ForceLOD(0);
        }
        // Stored after the check, so toggling the shared flag causes exactly one re-evaluation per
        // instance.
        mEnableLod = ENABLE_LOD;
    }
}
