using UnityEngine;
using Activate.Unity.Util;

/// <summary>
/// A class that updates the Y height of the wave plane to provide the information
/// of the Y position of the water trail faster
/// </summary>
public class WaterWaveYSet : MonoBehaviour
{
    /// <summary>
    /// Objects that follows the wave map
    /// </summary>
    [SerializeField]
    private GameObject mWaveFollowObjects;

    /// <summary>
    /// Wave Material
    /// </summary>
    [SerializeField]
    private Material mMatWater;

    private Transform mTransform;
    /// <summary>
    /// World bounds of the wave plane
    /// </summary>
    private Vector3 mBoundSz;

    private IWaterWaveFollow[] mFollowers;

    /// <summary>
    /// Initialize objects
    /// </summary>
    private void Awake()
    {
        mTransform = transform;

        //get bounds
        Mesh m = GetComponent<MeshFilter>().sharedMesh;
        mBoundSz = m.bounds.size;
    }

    /// <summary>
    /// Init
    /// </summary>
    private void Start()
    {
        // Passing true includes inactive children, so followers activated later still get wave
        // heights; the per-frame check below skips them while inactive.
        mFollowers = mWaveFollowObjects.GetComponentsInChildren<IWaterWaveFollow>(true);
    }

    /// <summary>
    /// Compute Y positions of all object
    /// </summary>
    private void LateUpdate()
    {
        for (int i = 0; i < mFollowers.Length; ++i)
        {
            if (!mFollowers[i].gameObject.activeInHierarchy)
                continue;

            float y = YOffsetGet(mFollowers[i].position);
            mFollowers[i].WaveYSet(y);
        }
    }

    /// <summary>
    /// Gets the Y Offsert of the wave height, given world position
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    public float YOffsetGet(Vector3 pos)
    {
        // This mirrors the UV mapping used in WaterTrailMap, giving 0..1 across the mesh bounds
        // when the mesh is centred on its local origin.
        pos = mTransform.InverseTransformPoint(pos);
        pos.x += mBoundSz.x * 0.5f;
        pos.z += mBoundSz.z * 0.5f;

        Vector2 uv = new Vector3(pos.x / mBoundSz.x, pos.z / mBoundSz.z);

        //compute its vertex position in the same way on the vertex shader
        float y = VertPosGet(uv);

        // Converts the local wave height to a world Y value, so the plane's position and scale are
        // applied.
        return mTransform.TransformPoint(new Vector3(0, y, 0)).y;
    }

    /// <summary>
    /// Computes the water vertex Y position
    /// </summary>
    /// <param name="uv"></param>
    /// <returns></returns>
    private float VertPosGet(Vector2 uv)
    {
        // Must stay in step with the water shader's vertex function and its property names, or
        // floating objects drift off the drawn waves; the material values are read every call, so
        // changes take effect immediately.
        float time  = Time.timeSinceLevelLoad * mMatWater.GetFloat("_TimeMultiplier");
        float amp   = mMatWater.GetFloat("_Amp");
        float fA    = mMatWater.GetFloat("_FreqA");
        float fB    = mMatWater.GetFloat("_FreqB");

        // Two crossing waves run along the diagonals, one using uv.x minus uv.y and the other uv.x
        // plus uv.y, each with its own frequency.
        float x = time + (uv.x - uv.y);
        float vert = Math.SmoothCurve(x * fA);

        x       = time + (uv.x + uv.y);
        vert    += Math.SmoothCurve(x * fB);

        return vert * amp * 0.5f; //scaled it down because the extra wave
    }
}
