using UnityEngine;

/// <summary>
/// A component that produces a trail map to be used by a water shader to spawn waves
/// </summary>
public class WaterTrailMap : MonoBehaviour
{
    /// <summary>
    /// For testing purposes; shows the rendered map texture
    /// </summary>
    public Material mMatTest;

    /// <summary>
    /// Objects that follows the wave map
    /// </summary>
    [SerializeField]
    private GameObject mWaveFollowObjects;

    /// <summary>
    /// The trail texture is TEX_W by TEX_H pixels; followers are plotted at this resolution, so a
    /// larger size gives finer trails but a longer per-frame fade loop.
    /// </summary>
    private int TEX_W = 128;
    private int TEX_H = 128;

    /// <summary>
    /// Speed in which the trail wave fades off (0 is instantly, the higher the slower)
    /// </summary>
    [SerializeField]
    private float mFadeDur = 0.1f;

    /// <summary>
    /// The trail texture map that holds the position of the object
    /// (to be drawn on the shader as the wave)
    /// </summary>
    private Texture2D mTexMap;

    /// <summary>
    /// Components that implement the wave following interface
    /// </summary>
    private IWaterWaveFollow[] mFollowers;

    private Transform mTransform;

    /// <summary>
    /// World bounds of the wave plane
    /// </summary>
    private Vector3 mBoundSz;

    /// <summary>
    /// Buffer to store the pixel map
    /// </summary>
    private Color32[] mMapPixels;

    /// <summary>
    /// Buffer to store the current transparency value of each pixel
    /// </summary>
    private float[] mMapVal;

    /// <summary>
    /// Timer ticks for updating the texture
    /// </summary>
    private float mElapsedTimeUpdate;

    /// <summary>
    /// Initialize objects
    /// </summary>
    private void Awake()
    {
        mTransform = transform;

        //get bounds
        Mesh m = GetComponent<MeshFilter>().sharedMesh;
        mBoundSz = m.bounds.size;

        //create a trail map texture
        mMapPixels  = new Color32[TEX_W * TEX_H];
        // Holds the fade level as a float so that fractional fades accumulate; the byte in
        // mMapPixels alone would round each small step away.
        mMapVal     = new float[mMapPixels.Length];

        //clear pixel buffer to black
        for (int i = 0; i < TEX_W; ++i)
        {
            for (int j = 0; j < TEX_H; ++j)
            {
                PixelBufferSet(i, j, 0);
            }
        }

        // Alpha8 keeps only the alpha channel, so only the alpha written by PixelBufferSet and
        // PixelBufferUpdate reaches the shader.
        mTexMap = new Texture2D(TEX_W, TEX_H, TextureFormat.Alpha8, false);
        mTexMap.SetPixels32(mMapPixels);
        mTexMap.Apply(false);

        //output to shader
        Renderer r = GetComponent<Renderer>();
        // Reading Renderer.material gives this renderer its own material instance, so the trail
        // map does not spread to other objects that share the material.
        Material m1 = r.material;
        m1.SetTexture("_TrailMap", mTexMap);
        r.material = m1;

        //set texture for testing
        mMatTest.SetTexture("_MainTex", mTexMap);
    }

    /// <summary>
    /// Init stuff here 
    /// </summary>
    private void Start()
    {
        // The default overload skips inactive children, so followers that are inactive at Start
        // never leave a trail, even after they are activated.
        mFollowers = mWaveFollowObjects.GetComponentsInChildren<IWaterWaveFollow>();
    }

    /// <summary>
    /// Sets the given pixel index to an initial value
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="val"></param>
    private void PixelBufferSet(int x, int y, byte val)
    {
        int idx         = x + y * TEX_W;
        mMapPixels[idx] = new Color32(val, 0, 0, val);
        mMapVal[idx]    = val;
    }

    /// <summary>
    /// Updates the pixel buffer values
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="val"></param>
    private void PixelBufferUpdate(int x, int y, float val)
    {
        int idx = x + y * TEX_W;
        if (mMapVal[idx] <= 0.0f)
        {
            //no need to update
            return;
        }

        //fade off
        float f = mMapVal[idx];
        // Clamps at zero so the later byte cast never sees a negative value.
        f = (f <= val) ? 0.0f : (f - val);

        mMapVal[idx]        = f;
        byte v              = (byte)f;
        mMapPixels[idx]     = new Color32(v, 0, 0, v);
    }

    private void LateUpdate()
    {
        //current locations of objects
        for (int i = 0; i < mFollowers.Length; ++i)
        {
            if (!mFollowers[i].gameObject.activeSelf)
                continue;

            // Maps the follower onto the plane's local XZ extent, so for example a follower at the
            // plane's local centre becomes (0.5, 0.5) and lands on pixel (64, 64).
            Vector2 c = NormalizedPosGet(mFollowers[i].position);
            int px = (int)(c.x * TEX_W);
            int py = (int)(c.y * TEX_H);
            // Followers outside the plane give coordinates outside 0..1 and are skipped, so the
            // buffer index stays in range.
            if (px < 0 || px >= TEX_W || py < 0 || py >= TEX_H)
                continue;

            // Stamps full intensity every frame while a follower stays on a pixel, so the fade
            // only begins once it moves away.
            PixelBufferSet(px, py, 255);
        }

        //update all pixels
        FadeOffTrail();

        // The fade runs every frame, but the GPU upload happens only about every 0.1 seconds to
        // limit texture uploads.
        if (mElapsedTimeUpdate >= 0.1f)
        {
            //update the texture
            mTexMap.SetPixels32(mMapPixels);
            mTexMap.Apply(false);

            mElapsedTimeUpdate = 0.0f;
        }
        else
        {
            mElapsedTimeUpdate += Time.deltaTime;
        }
    }

    /// <summary>
    /// Fades off pixel to 0
    /// </summary>
    private void FadeOffTrail()
    {
        // Amount to subtract per frame so a pixel drops from 255 to 0 in mFadeDur seconds; for
        // example, with 0.1 and a 1/60 second frame that is 42.5 per frame. A mFadeDur of zero
        // gives an infinite step, which clears the trail at once.
        float d = (255.0f / mFadeDur) * Time.smoothDeltaTime;
        for (int i = 0; i < TEX_W; ++i)
        {
            for (int j = 0; j < TEX_H; ++j)
            {
                PixelBufferUpdate(i, j, d);
            }
        }
    }

    /// <summary>
    /// Returns normalized position
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    private Vector2 NormalizedPosGet(Vector3 pos)
    {
        // This must match how the shader reads UVs across the mesh bounds; it assumes the mesh is
        // centred on its local origin.
        pos             = mTransform.InverseTransformPoint(pos);
        pos.x           += mBoundSz.x * 0.5f;
        pos.z           += mBoundSz.z * 0.5f;
        return new Vector2(pos.x / mBoundSz.x, pos.z / mBoundSz.z);
    }
}
