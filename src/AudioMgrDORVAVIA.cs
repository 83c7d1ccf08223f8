/*
 * Singleton audio manager that plays sound effects, looping effects and background music picked by
 * enum value from arrays set in the inspector. The Instance property creates the manager from a
 * Resources prefab and keeps it across scene loads; after OnApplicationQuit it returns null. Most
 * effects play as one-shots through one shared source. MACHINE_GUN and M16 go to their own SfxLoop
 * objects, which LateUpdate ticks every frame. The mute and volume setters push the same value to
 * every effect source, and both mute flags are saved in PlayerPrefs and read back in OnAwake.
 */
using UnityEngine;

//===================================================================
public sealed class AudioMgrDORVAVIA : AudioMgr<SFX, SFX_LOOP, BGM> 
//===================================================================
{
	/// <summary>
	/// Indexed by casting an SFX value to int, both in Play and in SfxDurationGet.
	/// </summary>
	[EnumArrayMapAttribute (typeof(SFX))]			[SerializeField] private AudioClip[]		mClips;
	/// <summary>
	/// One AudioSource per SFX_LOOP value, indexed by its int cast; PlayLoop and StopLoop also move
	/// each source's transform between parents.
	/// </summary>
	[EnumArrayMapAttribute (typeof(SFX_LOOP))]		[SerializeField] private AudioSource[]		mClipsSfxLoop;

	/// <summary>
	/// Indexed by casting a BGM value to int in BgmGet; BGM.NONE never reaches the array.
	/// </summary>
	[EnumArrayMapAttribute (typeof(BGM))]			[SerializeField] private AudioClip[] 		mClipsBgm;
	
	/// <summary>
	/// Shared source for every one-shot effect; its mute flag is the one the sfxMute getter
	/// reports.
	/// </summary>
	[Space(10f)]
														[SerializeField] private AudioSource 		mAudioSrcOnShot;

	/// <summary>
	/// Machine gun and M16 sounds bypass the one-shot source and are driven through these objects,
	/// which need LateUpdate to call their Update.
	/// </summary>
	[Space(10f)]
														[SerializeField] private SfxLoop 			mSfxMachineGun;
														[SerializeField] private SfxLoop 			mSfxM16;
	
	/// <summary>
	/// Set only by the Instance getter, from the component on the instantiated prefab.
	/// </summary>
	private static AudioMgrDORVAVIA mInstance;
	/// <summary>
	/// Static so it outlives the instance; once set, Instance returns null for the rest of the run.
	/// </summary>
	private static bool mIsShuttingDown = false;
	
	public static AudioMgrDORVAVIA Instance
	{
		get
		{
			// doing this to prevent a singleton "resurrection" when a script instance is destroyed during shut down
			if (mIsShuttingDown) 
			{
				return null;
			}
			
			if (mInstance == null)
			{
				if (!typeof(SFX).IsEnum || !typeof(BGM).IsEnum)// Checking type of enum
				{
					Debug.LogError("T must be an enumerated type");
				}
				
				// The prefab must carry an AudioMgrDORVAVIA component, because mInstance is read
				// from it two lines below.
				GameObject o = (GameObject) Instantiate(Resources.Load("Game/Prefabs/Misc/AudioMgr"));
		
				// The manager survives scene loads, so the first caller creates the only copy.
				DontDestroyOnLoad(o);
		
				mInstance = o.GetComponent<AudioMgrDORVAVIA>();
			}
		
			return mInstance;
		}
	}
	
	//-------------------------------------------------------
    public override bool sfxMute
    //-------------------------------------------------------
    {
		get 
		{
			// The setter writes the same flag to every effect source, so reading one of them is
			// enough.
			return mAudioSrcOnShot.mute;
		}
		
		set 
		{
			mSfxMachineGun.mute = value;
			mSfxM16.mute = value;
			
			mAudioSrcOnShot.mute = value;
			
			for (int i = 0; i < mClipsSfxLoop.Length; i++)
			{
				mClipsSfxLoop[i].mute = value;
			}
			
			// Stored as 1 or 0 under "SFXM"; OnAwake treats exactly 1 as muted, so a missing key
			// means unmuted.
			PlayerPrefs.SetInt("SFXM", value ? 1 : 0);
		}
    }
	
	//-------------------------------------------------------
    public override float sfxVol
    //-------------------------------------------------------
    {
		set 
		{
			// Volume is applied to every effect source alike and, unlike mute, is not stored in
			// PlayerPrefs.
			mSfxMachineGun.volume = value;
			mSfxM16.volume = value;
			
			mAudioSrcOnShot.volume = value;
			
			for (int i = 0; i < mClipsSfxLoop.Length; i++)
			{
				mClipsSfxLoop[i].volume = value;
			}
		}
    }
	
	//-------------------------------------------------------
	public override bool bgmMute 
	//-------------------------------------------------------
	{
		get
		{
			return base.bgmMute;
		}
		
		set
		{
			// The base class applies the mute; this override only adds saving it under "BGMM".
			base.bgmMute = value;
			
			PlayerPrefs.SetInt("BGMM", value ? 1 : 0);
		}
	}
	
	//-------------------------------------------------------
	protected override void OnAwake() 
	//-------------------------------------------------------
	{
		// SFX
		sfxMute = PlayerPrefs.GetInt("SFXM") == 1;
		// SFX
		
		// BGM
		bgmMute = PlayerPrefs.GetInt("BGMM") == 1;
		// BGM
	}
	
	//-------------------------------------------------------
	protected override AudioClip BgmGet(BGM bgmId) 
	//-------------------------------------------------------
	{
		// NONE means no music, so it returns null instead of indexing the clip array.
		if (bgmId == BGM.NONE) 
		{
			return null;
		}
		
		return mClipsBgm[(int)bgmId];
	}
	
	//------------------------------------------------------
	public override void Play(SFX sfxId) 
	//------------------------------------------------------
	{
		int iSfx = (int)sfxId;
		
		// NONE is rejected first, so it never indexes mClips.
		if (iSfx == (int)SFX.NONE) 
		{
			return;
		}
		
		// Values above 1 play as one-shots; for example, a value that casts to 5 plays mClips[5]
		// on mAudioSrcOnShot. Values 0 and 1 go to the switch, and a value there matching neither
		// MACHINE_GUN nor M16 plays nothing.
		if (iSfx > 1)
		{
			mAudioSrcOnShot.PlayOneShot(mClips[iSfx]);
		}
		else
		{
			switch (sfxId)
			{
				case SFX.MACHINE_GUN:
					mSfxMachineGun.Play();
					break;
					
				case SFX.M16:
					mSfxM16.Play();
					break;
			}
		}
	}
	
	//------------------------------------------------------
	public override void PlayLoop(SFX_LOOP sfxId) 
	//------------------------------------------------------
	{
		AudioSource src = mClipsSfxLoop[(int)sfxId];
		
		// A loop that is already playing is left alone, so calling this every frame does not
		// restart it.
		if (!src.isPlaying)
		{
			src.Play();
		}
	}
	
	//------------------------------------------------------
	public void PlayLoop(SFX_LOOP sfxId, Transform trans, Vector3 localPos) 
	//------------------------------------------------------
	{
		// Starts the loop, then reparents its source under trans at localPos so the sound follows
		// that object until StopLoop.
		PlayLoop(sfxId);
		
		AudioSource src = mClipsSfxLoop[(int)sfxId];
		Transform t = src.gameObject.transform;
		
		t.parent = trans;
		t.localPosition = localPos;
	}
	
	//------------------------------------------------------
	public override void StopLoop(SFX_LOOP sfxId) 
	//------------------------------------------------------
	{
		AudioSource src = mClipsSfxLoop[(int)sfxId];
		
		src.Stop();
		
		Transform t = src.gameObject.transform;
		
		// Puts the source back under the manager at its origin, which undoes the reparenting done
		// by the PlayLoop overload.
		t.parent = gameObject.transform;
		t.localPosition = Vector3.zero;
	}
	
	//------------------------------------------------------
	public void SfxAllStop()
	//------------------------------------------------------
	{
		// Only the one-shot source is stopped; the array loops and the two SfxLoop objects keep
		// playing.
		mAudioSrcOnShot.Stop();
	}
	
	//------------------------------------------------------
	protected override void OnFadeOutDone() 
	//------------------------------------------------------
	{
		// Stops loop ids 0 to 3 by int cast, so mClipsSfxLoop needs at least four entries or the
		// index goes out of range.
		for (int i = 0; i < 4; i++)
		{
			StopLoop((SFX_LOOP)i);
		}
	}
	
	//-------------------------------------------------------
	void LateUpdate()
	//-------------------------------------------------------
	{
		// The two SfxLoop objects get their per-frame update from here, after every Update of the
		// frame.
		mSfxMachineGun.Update();
		mSfxM16.Update();
	}
	
	//-------------------------------------------------------
	void OnApplicationQuit() 
	//-------------------------------------------------------
	{
		// Makes Instance return null so objects destroyed during shutdown cannot create a new
		// manager.
		mIsShuttingDown = true;
	}
	
	//------------------------------------------------------
	public override float SfxDurationGet(SFX sfx)
	//------------------------------------------------------
	{
		// There is no NONE check here, so the caller must pass an id that has a clip in mClips.
		return mClips[(int)sfx].length;
	}
}
