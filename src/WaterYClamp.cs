/*
 * Lets wave code read or set this object's position, and snap its height to a wave's Y while x and
 * z stay.
 */
using UnityEngine;

public class WaterYClamp : MonoBehaviour, IWaterWaveFollow
{
    private Transform mTransform;

    public Vector3 position
    {
        get { return mTransform.position; }
        set { mTransform.position = value; }
    }

    public void WaveYSet(float waveY)
    {
        Vector3 pPos = mTransform.position;

        pPos.y = waveY;

        mTransform.position = pPos;
    }

    private void Awake()
    {
        mTransform = GetComponent<Transform>();
    }

    /// <summary>
    /// Explicit member hands interface callers this component's own GameObject.
    /// </summary>
    GameObject IWaterWaveFollow.gameObject
    {
        get { return gameObject; }
    }
}
