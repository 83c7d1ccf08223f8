using UnityEngine;

/// <summary>
/// Bonus window: on opening it asks the server which bonuses are still available and offers a
/// button for each, the poster scan and the TV-commercial audio scan; the buttons stay hidden until
/// the server has said so.
/// </summary>
public class WndBonusContent : WndModalTransitionBase<WndBonusContent.BTN> {
	public enum BTN {
		CLOSE,
		SCAN_POSTER,
		SCAN_AUDIO
	}

	[SerializeField]
	[EnumArrayMap(typeof(BTN))]
	private tk2dUIItem[] mBtns;

	[SerializeField]
	private tk2dTextMesh mLblStatus;

	//--------------------------
	private bool mIsPosterAvailable;
	private bool mIsAudioAvailable;

	//================================
	protected override void OnAwake() {
	}

	protected override void OnWndOpen() {
		BonusShow(false, false);
		LblStatusSet("Checking for bonus content...");

		NetworkMgr.Instance.IsBonusAvailable(OnBonusAvailable);
	}

	private void OnBonusAvailable(bool poster, bool tvc) {
		BonusShow(poster, tvc);
		LblStatusSet(poster || tvc ? "Scan to earn bonus credits!" : "No bonus content available.");
	}

	private void BonusShow(bool poster, bool audio) {
		mIsPosterAvailable = poster;
		mIsAudioAvailable = audio;
		mBtns[(int)BTN.SCAN_POSTER].gameObject.SetActive(poster);
		mBtns[(int)BTN.SCAN_AUDIO].gameObject.SetActive(audio);
	}

	private void LblStatusSet(string txt) {
		mLblStatus.text = txt;
		LblUpdate(mLblStatus);
	}

	private void SceneGoto(string scene) {
		SceneMgr sceneMgr = SceneMgr.Instance;
		sceneMgr.overlayColor = Color.white;
		sceneMgr.SetNextScene(scene, SceneMgr.TRANSITION.FADE);
	}

	//---------------------------
	protected override tk2dUIItem[] BtnsGet() {
		return mBtns;
	}

	protected override void OnBtnClicked(BTN btnId) {
		switch(btnId) {
		case BTN.SCAN_POSTER: {
			if(mIsPosterAvailable) SceneGoto(GameDefs.SCENE_RTS_GAME_SCAN_POSTER);
			break;
		}

		case BTN.SCAN_AUDIO: {
			if(mIsAudioAvailable) SceneGoto(GameDefs.SCENE_RTS_GAME_SCAN_ULTRASOUND);
			break;
		}
		}
	}
}
