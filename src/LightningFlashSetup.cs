/*
 * Drives lightning by switching between a random wait and a random flash period, in which each
 * frame has a random chance to light a shader flag on the listed renderers. Lit frames also drive
 * thunder, whose timing counter advances in Update, and all sound effects stop when the component
 * is disabled.
 */
using UnityEngine;

public class LightningFlashSetup : MonoBehaviour
{
	#region slots
	[SerializeField]
	private float mDelayMax = 1f;
	[SerializeField]
	private float mFlashDurMax = 1f;
	[SerializeField]
	private float mThreshold = 0.1f;
	[SerializeField]
	private Renderer[] mRends;
	#endregion
	#region privates
	private float mElapsedTimeSuspend;
	private float mTimeSuspend;
	private float mFlashDur;
	private float mElapsedTimeFlash;

	//Thunder Stuff
	private float mElapsedTimeThunder;
	private float mThunderDurationCur;
	private SFX mThunderCur = SFX.NONE;
	private bool mThunderPlayDone = true;
	#endregion

	void Awake()
	{
		TimeReset();
	}

	void OnDisable()
	{
		if(AudioMgrDORVAVIA.Instance != null)
			AudioMgrDORVAVIA.Instance.SfxAllStop();
	}

	void Update()
	{
		if(mElapsedTimeSuspend >= mTimeSuspend)
		{
			FlashEval();
		}
		else
		{
			mElapsedTimeSuspend+= Time.deltaTime;
		}


		// The thunder counter only runs while a chosen clip has not been played.
		if(!mThunderPlayDone)
		{
			mElapsedTimeThunder += Time.deltaTime;
		}
	}


	void FlashEval()
	{
		// When the flash period ends, the timers reset with new random lengths and the material is
		// switched off.
		if(mElapsedTimeFlash >= mFlashDur)
		{
			TimeReset();
			FlashSet(0);
			return;
		}

		mElapsedTimeFlash += Time.deltaTime;

		// Each flash-period frame lights with chance 1 − mThreshold; at the default 0.1, about 9
		// frames in 10 are lit.
		if(UnityEngine.Random.value >= mThreshold)
		{
			FlashSet(0.1f);
		}
		else
		{
			FlashSet(0);
		}
		
	}

	void FlashSet(float flash)
	{

		
		for(int i = 0; i < mRends.Length; i++)
		{
			// Renderer.material gives each renderer its own material instance, so flashing does
			// not change the shared asset.
			mRends[i].material.SetFloat("_Flash", flash);
		}

		if(flash != 0)
		{
			ThunderEval();
		}
		

	}

	void ThunderEval()
	{
		AudioMgrDORVAVIA audioMgr = AudioMgrDORVAVIA.Instance;
		// Picks a thunder clip different from the last one and arms it; the first pick starts from
		// SFX.NONE.
		if(mThunderPlayDone)
		{
			SFX rand = ThunderRandGet();
			while(rand == mThunderCur)
			{
				rand = ThunderRandGet();
			}
			mThunderCur = rand;
			mThunderDurationCur = audioMgr.SfxDurationGet(mThunderCur);
			mThunderPlayDone = false;

		}

		// The clip only plays once the counter passes that clip's own duration, so a flash
		// triggers thunder after a delay equal to the clip length.
		if(mElapsedTimeThunder > mThunderDurationCur)
		{
			mElapsedTimeThunder = 0;
			AudioMgrDORVAVIA.Instance.Play(mThunderCur);
			mThunderPlayDone = true;
		}

	}

	SFX ThunderRandGet()
	{
		
		SFX[] thunderSfxs = new SFX[]{SFX.THUNDER_1, SFX.THUNDER_2, SFX.THUNDER_3, SFX.THUNDER_4};
		
		int random = UnityEngine.Random.Range(0, thunderSfxs.Length);
		
		
		return thunderSfxs[random];

	}

	
	/// <summary>
	/// Waits and flash lengths are drawn from 0.1 up to their maximums.
	/// </summary>
	void TimeReset()
	{
		mElapsedTimeFlash = 0;
		mElapsedTimeSuspend = 0;
		mFlashDur = UnityEngine.Random.Range(0.1f, mFlashDurMax);
		mTimeSuspend = Random.Range(0.1f, mDelayMax);
	}
}
