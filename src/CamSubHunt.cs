/*
 * Camera rig helper that switches the chase and look-at components on this object, applies shake
 * presets and slides a particle-ray child sideways from steering input. Awake caches the sibling
 * components, so the properties and shake calls need CamChase, CamShake and CamLookAtNormalized on
 * the same GameObject. Shake is applied each LateUpdate.
 */
using UnityEngine;
using Activate.Unity.Util;
public class CamSubHunt: MonoBehaviour {
		
	#region properties

	public bool chase
	{
		set{ mCamChase.enabled = value;}
	}

	public bool lookAt
	{
		set{ mCamNormalized.enabled = value;}
	}

	public float lerpSpdMove
	{
		get{ return mCamChase.lerpSpdMove; }
		set{ mCamChase.lerpSpdMove = value; }
	}
	#endregion

	#region slots
	[SerializeField]
	private Transform mParticleRay;
	#endregion

	#region privates
	private CamChase mCamChase;
	private CamShake mCamShake;
	private CamLookAtNormalized mCamNormalized;
	private float mCurVelX;
	#endregion
	
	#region unity methods
	void Awake()
	{
		mCamChase = GetComponent<CamChase>();
		mCamShake = GetComponent<CamShake>();
		mCamNormalized = GetComponent<CamLookAtNormalized>();

	}

	void OnEnable()
	{
		// Re-centres the particle ray on every enable so a sideways offset from an earlier run is
		// not kept.
		Vector3 pt = mParticleRay.localPosition;
		pt.x = 0f;
		mParticleRay.localPosition = pt;
	}

	/// <summary>
	/// LateUpdate runs after the regular Update calls, so the shake is applied after other frame
	/// movement.
	/// </summary>
	void LateUpdate()
	{
		mCamShake.ApplyShake();
	}

	#endregion
	#region publics
	public void CamShakeImpactSet()
	{
		mCamShake.AttrSet(8f, 1.5f, 0.2f);
		mCamShake.enabled = true;
	}

	public void CamShakeNormalSet()
	{
		mCamShake.AttrSet(7f, 2.5f, 0.07f);
		mCamShake.enabled = true;
	}
	public void Reset()
	{
		mCamNormalized.fov = 60;
	}

	/// <summary>
	/// Turns steering input into a smoothed sideways velocity for the particle ray; meant to be
	/// called once per frame.
	/// </summary>
	public void OnSteerLateral(float x)
	{
		Vector3 pt = mParticleRay.localPosition;

		if(x != 0)
		{
			float limit = 0.2f;
			float incrSpd = 0.9f;
			// Velocity grows by x × 0.9 per second and is capped at ±0.2; with x = 1 and 0.02 s
			// frames it gains 0.018 a frame and hits the cap in about 12 frames.
			mCurVelX += x * Time.smoothDeltaTime * incrSpd;;
			mCurVelX = Mathf.Clamp(mCurVelX, -limit, limit);
		}
		else
		{
			float releaseSpd = 0.8f;
			// With no input the velocity shrinks by 80% of itself per second, so it eases toward
			// zero without flipping sign.
			mCurVelX-= (mCurVelX * releaseSpd) * Time.smoothDeltaTime;
		}

		// The offset is added per call and is not scaled by time, then clamped to ±50 local units.
		pt.x += mCurVelX;
		pt.x = Mathf.Clamp(pt.x, -50, 50f);
		mParticleRay.localPosition = pt;
	}
	#endregion
}
