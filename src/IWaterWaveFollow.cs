/*
 * Describes an object with a position and GameObject that receives a height value through
 * WaveYSet.
 */
using UnityEngine;

public interface IWaterWaveFollow {

    Vector3 position { get; set; }
    GameObject gameObject { get; }

    void WaveYSet ( float waveY );
}
