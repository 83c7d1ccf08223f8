/*
 * A settings window whose toggles mirror and set the background-music and sound-effect mute flags.
 * SHARE opens the social share, and TUTORIAL fades to the tutorial scene.
 */
using UnityEngine;

public class WndSettings : WndModalTransitionBase<WndSettings.BTN> {
	public enum BTN {
		CLOSE,
		SHARE,
		TUTORIAL
	}

	[SerializeField]
	[EnumArrayMap(typeof(BTN))]
	private tk2dUIItem[] mBtns;

	[SerializeField]
	private tk2dUIToggleButton mToggleBgm;

	[SerializeField]
	private tk2dUIToggleButton mToggleSfx;

	//--------------
	protected override void OnAwake() {
		// Awake has already run Init, so this call only adds mModal.ForceBuild.
		ForceBuild();

		mToggleBgm.OnToggle += OnToggle;
		mToggleSfx.OnToggle += OnToggle;

		AudioMgrDORVAVIA audioMgr = AudioMgrDORVAVIA.Instance;
		// A toggle that is on means the sound is not muted.
		mToggleBgm.IsOn = !audioMgr.bgmMute;
		mToggleSfx.IsOn = !audioMgr.sfxMute;
	}
	
	protected override tk2dUIItem[] BtnsGet() {
		return mBtns;
	}

	//============================
	private void OnToggle(tk2dUIToggleButton curToggle) {
		AudioMgrDORVAVIA audioMgr = AudioMgrDORVAVIA.Instance;

		// Turning a toggle off mutes its channel.
		bool isMute = !curToggle.IsOn;
		if(curToggle==mToggleBgm) {
			audioMgr.bgmMute = isMute;
		} else if(curToggle==mToggleSfx) {
			audioMgr.sfxMute = isMute;
		} 
	}

	protected override void OnBtnClicked(BTN btnId) {
		switch(btnId) {
		case BTN.SHARE: {
			SocialAbstract.Instance.Share();
			break;
		}

		case BTN.TUTORIAL: {
			SceneMgr sceneMgr = SceneMgr.Instance;
			sceneMgr.overlayColor = Color.white;
			sceneMgr.SetNextScene("SceneRTSTutorialDef", SceneMgr.TRANSITION.FADE);
			break;
		}
		}
	}
}
