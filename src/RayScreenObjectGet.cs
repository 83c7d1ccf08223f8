/*
 * Returns the GameObject under a screen point by casting a camera ray against selected layers. The
 * camera falls back to Camera.main in Awake when none is assigned.
 */
using UnityEngine;

/// <summary>
/// test use of raytrace.
/// </summary>
public class RayScreenObjectGet : MonoBehaviour
{
    //********************************************************************************
    // VARS:
    //********************************************************************************
    [SerializeField]LayerMask   mLayerToTrace;
    [SerializeField]Camera      mCam;

    //********************************************************************************
    // FUNCS:
    //********************************************************************************
    //--------------------------------------------------------------------------------
    void    Awake()
    {
        if(mCam == null) mCam = Camera.main;
    }

    //--------------------------------------------------------------------------------
    public GameObject RayTrace(Vector3 scrnPos)
    {
        Ray ray     = mCam.ScreenPointToRay(scrnPos);

        RaycastHit hitInfo;

        // The ray has no length limit and tests only layers in mLayerToTrace; the nearest hit is
        // reported.
        if(Physics.Raycast(ray, out hitInfo, float.PositiveInfinity, mLayerToTrace.value))
        {
            print("HITT:" + hitInfo.collider.gameObject.name);
            // Returns the GameObject of the hit collider itself.
            return  hitInfo.collider.gameObject;
        }
        // Null when nothing on those layers is hit.
        return null;
    }
}
