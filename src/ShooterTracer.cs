/*
 * Draws a blinking tracer line with Vectrosity from a muzzle flash renderer to a jittered target
 * point. Init must run first, because it caches the flash transform and creates the line that
 * every other method uses. TargetPosSet moves the line's ends and starts the display; Update
 * toggles the line and the flash together at short random intervals; Stop hides both; UnInit
 * destroys the line.
 */
using UnityEngine;
using Vectrosity;

[System.Serializable]
public class ShooterTracer
{
    #region attributes
    public static bool UPDATE_LINE_W = false;
    [SerializeField]
    private Material mLineMat;
    [SerializeField]
    private Renderer mFlashMuzzle = null;
    [SerializeField]
    private float mLineW = 4f;
    private VectorLine mShooterTracer = null;
    private float mDelay = 0.03f;
    private float mElapsedTime = 0f;
    private bool mShowLine = false;
    public bool showLine { get { return mShowLine; } set { mShowLine = value; } }
    private Transform mTransformFlash;
    #endregion

    #region methods
    public void Init()
    {
        mTransformFlash = mFlashMuzzle.transform;
        Vector3[] points = new Vector3[2] { 
            mTransformFlash.position, Vector3.zero 
        };

        mShooterTracer = new VectorLine("ShooterTracer", points, mLineMat, mLineW, LineType.Discrete);
    }

    public void Stop()
    {
        mShowLine = false;

        mShooterTracer.active = false;
        mFlashMuzzle.enabled = false;
    }

    public void TargetPosSet(Vector3 targetPos)
    {
        // Integer Random.Range excludes the maximum, so x and y shift by a whole number from -10
        // to 9, while z is pulled back by a float from 0 to 10.
        int fluct = 10;
        targetPos.x += UnityEngine.Random.Range(-fluct, fluct);
        targetPos.y += UnityEngine.Random.Range(-fluct, fluct);
        targetPos.z -= UnityEngine.Random.Range(0f, fluct);

        mShooterTracer.points3[0] = mTransformFlash.position;
        mShooterTracer.points3[1] = targetPos;

        mShowLine = true;
    }

    public void Update()
    {
        if (mShowLine == false) return;
        if (mElapsedTime > mDelay)
        {
            // Each elapsed interval flips visibility, so the line and flash blink together, and
            // the next interval is re-rolled between 0.02 and 0.04 s.
            mShooterTracer.active = !mShooterTracer.active;
            mFlashMuzzle.enabled = mShooterTracer.active;
            if (mShooterTracer.active)
            {
                VectorLine.SetCamera3D(Camera.main);
                if (UPDATE_LINE_W)
                {
                    // When enabled, the width in world units is converted to pixels at the line's
                    // start point every time the line is shown.
                    float pixelW = Util.WorldUnitsToPixel(mLineW, Camera.main, mShooterTracer.points3[0]);
                    mShooterTracer.lineWidth = pixelW;
                }
                mShooterTracer.Draw3D();
            }

            mElapsedTime = 0f;
            mDelay = UnityEngine.Random.Range(0.02f, 0.04f);
        }
        else
        {
            mElapsedTime += Time.deltaTime;
        }
    }

    public void UnInit()
    {
        VectorLine.Destroy(ref mShooterTracer);
    }
    #endregion
}
