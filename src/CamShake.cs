/*
 * Shakes a perspective camera by shifting the off-centre terms of its projection matrix with
 * Perlin noise, so the view jitters without moving the transform. ApplyShake must be called from
 * outside once per frame. Each call advances the elapsed time; once that reaches the duration, the
 * projection is restored and the component disables itself. Re-enabling it or calling AttrSet
 * restarts the shake from zero.
 */
using UnityEngine;

// Source: http://forum.unity3d.com/threads/import-welcome-to-the-shake-zone-baby-a-noisy-camera-shaker.63784/
// http://answers.unity3d.com/questions/16756/camera-shake.html

[RequireComponent(typeof(Camera))]
public class CamShake : MonoBehaviour
{
    [SerializeField]
    float mSpd = 1;

    [SerializeField]
    float mDuration = 1;

    [SerializeField]
    float mMagnitude = 1;

    [SerializeField]
    AnimationCurve mCurveDamper;

    Camera mCam;
    
    float mElapsedTime;

    public float duration { set { mDuration = value;  } }

    void Start()
    {
        mCam = GetComponent<Camera>();
    }

    void OnEnable()
    {
        mElapsedTime = 0;
    }

    void OnDisable()
    {
    }

    public void AttrSet(float spd, float dur, float magnitude)
    {
        mSpd = spd;
        mDuration = dur;
        mMagnitude = magnitude;
        mElapsedTime = 0;
    }

    public void ApplyShake()
    {
        if (!enabled || mCam == null) return;
        if (mElapsedTime < mDuration)
        {
            float x = Time.time * mSpd;
            // The damper curve is sampled at normalised time, so with a duration of 2 and 0.5
            // seconds elapsed it is read at 0.25, and that value scales the peak magnitude.
            float magnitude = mCurveDamper != null ? mCurveDamper.Evaluate(mElapsedTime / mDuration) * mMagnitude : mMagnitude;

            float offsetX = Mathf.PerlinNoise(x, 0) * magnitude - (magnitude / 2);
            float offsetY = Mathf.PerlinNoise(0, x) * magnitude - (magnitude / 2);

            float height = 2f * mCam.nearClipPlane * Mathf.Tan(mCam.fieldOfView * 0.5f * Mathf.Deg2Rad);
            float width = height * mCam.aspect;

            Matrix4x4 proj = mCam.projectionMatrix;
            // Dividing by the near-plane width and height turns the noise offset into a clip-space
            // shift of the image.
            proj[0, 2] = 2 * offsetX / width;
            proj[1, 2] = 2 * offsetY / height;
            mCam.projectionMatrix = proj;

            mElapsedTime += Time.deltaTime;
        }
        else
        {
            mCam.ResetProjectionMatrix();
            enabled = false;
        }
    }
}
