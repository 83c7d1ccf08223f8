/*
 * Scrolls a water material's wave offsets each frame, computed from its _WaveSpeed and _WaveScale,
 * and writes _WaveOffset and _WaveScale4 back. It edits sharedMaterial, so every renderer using
 * that material moves together.
 */
using UnityEngine;

/// <summary>
/// 水
/// </summary>
public class WaterSimple : MonoBehaviour {
	private	Material		mMat;
	
	void Awake () {
		mMat = GetComponent<Renderer>().sharedMaterial;
	}
	
	void Update () {
		// Offset操作
		Vector4 tWaveSpeed = mMat.GetVector ("_WaveSpeed");
		float tWaveScale = mMat.GetFloat ("_WaveScale");
		Vector4 waveScale4 = new Vector4 (tWaveScale, tWaveScale, tWaveScale * 0.4f, tWaveScale * 0.45f);
		// 時刻取得
		double t = ((double)Time.timeSinceLevelLoad) / 20.0;
		// 各成分の剰余のみを取得(オーバーフロー対策)
		Vector4 waveOffset = new Vector4 (
			(float) System.Math.IEEERemainder(tWaveSpeed.x * waveScale4.x * t, 1.0),
			(float) System.Math.IEEERemainder(tWaveSpeed.y * waveScale4.y * t, 1.0), 
			(float) System.Math.IEEERemainder(tWaveSpeed.z * waveScale4.z * t, 1.0),
			(float) System.Math.IEEERemainder(tWaveSpeed.w * waveScale4.w * t, 1.0)
		);
		
		// IEEERemainder keeps each offset within -0.5..0.5. For example, 2.7 becomes -0.3.
		mMat.SetVector ("_WaveOffset", waveOffset);
		mMat.SetVector ("_WaveScale4", waveScale4);
	}
}
