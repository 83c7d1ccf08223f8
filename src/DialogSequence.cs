/*
 * Runs a two-sided dialog window. Each Next call starts a coroutine that steps through a
 * CfgDialogContents, tweening the avatar and speech bubble on the side named by the current
 * content. Tweens take their shapes from mCurves, indexed by CURVE, and block Next through
 * mIsTweening while they run. The window transitions in on Start and out when the contents run
 * out, after which isDone turns true; in debug mode the contents restart instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DialogSequence : MonoBehaviour {
	/// <summary>
	/// These values index mCurves, so their order must match the inspector array.
	/// </summary>
	public enum CURVE {
		EASE_IN_OUT_BACK = 0,
		STRETCH,
		EASE_IN,
		WHOBBLE,
		EASE_OUT
	}

	[SerializeField] private DialogAvatar mAvatarL;
	[SerializeField] private DialogAvatar mAvatarR;
	[SerializeField] private DialogBubble mBubbleL;
	[SerializeField] private DialogBubble mBubbleR;
	[SerializeField] private tk2dUIItem mBtnNext;
	[SerializeField] private bool mDebug;

	[EnumArrayMapAttribute(typeof(CURVE))] [SerializeField] private AnimationCurve[] mCurves;

	[SerializeField] private float mDurAvatarIn = 1f;
	[SerializeField] private float mDurBubbleIn = 1f;
	[SerializeField] private float mDurBubbleOut = 1f;

	private DialogContent.SIDE mCurSide;
	private CfgDialogContents mCfgDialog;
	private bool mIsTweening;
	private bool mIsSequenceDone;
	private WndModal mWndModal;
	private WndTransition mWndTransition;

	public bool isDone { get { return mIsSequenceDone; } }

	private void Awake() {
		mWndTransition = GetComponent<WndTransition>();
		mWndTransition.mOnTransitionUpdate += OnTransitionUpdate;
		mWndTransition.mOnTransitionEnd += OnTransitionDone;
		mWndModal = GetComponent<WndModal>();
		mBtnNext.OnClick += Next;

		//picking camera
		tk2dCameraAnchor[] anchors = GetComponentsInChildren<tk2dCameraAnchor>();
		// Every child camera anchor is bound to the tk2d camera and offset 60 pixels on y.
		Vector2 offset = new Vector2(0f, 60f);
		for(int i = 0; i < anchors.Length; ++i) {
			tk2dCameraAnchor anchor = anchors[i];
			anchor.AnchorCamera = tk2dCamera.Instance.GetComponent<Camera>();
			anchor.AnchorOffsetPixels = offset;
		}

		if(mDebug) {
			ContentSet(CfgDialogContents.mockupContent);
		}
	}

	private void Start() {
		TransitionIn();
	}

	public void TransitionIn() {
		gameObject.SetActive(true);
		mWndTransition.StartTransition(true);
	}

	public void ContentSet(CfgDialogContents contents) {
		gameObject.SetActive(true);
		mCfgDialog = contents;
		// Only the done flag is cleared here. The contents keep their own cursor position, so pass
		// a freshly set or reset CfgDialogContents to start from the first entry.
		mIsSequenceDone = false;
	}

	public void ContentSetMockup() {
		mCfgDialog = CfgDialogContents.mockupContent;
	}

	private IEnumerator NextSequence() {

		//iterator not yet initialized
		if(mCfgDialog.IsContentUninitialized()) {
			mCfgDialog.ContentNext();
			AvatarSetup();
			yield return StartCoroutine(Tween(mDurAvatarIn, CURVE.EASE_IN_OUT_BACK, OnAvatarIn));
		}

		
		//there's more speeches in current sequence
		if(mCfgDialog.SpeechNext()) {
			SpeechSet();
			yield return StartCoroutine(Tween(mDurBubbleIn, CURVE.WHOBBLE, OnBubbleIn));
		} else {

			//bubble Out
			yield return StartCoroutine(Tween(mDurBubbleOut, CURVE.EASE_IN, OnBubbleOut));
			yield return StartCoroutine(Tween(mDurAvatarIn, CURVE.EASE_OUT, OnAvatarOut));

			//move on to next sequence
			if(mCfgDialog.ContentNext()) {
				AvatarSetup();
				yield return StartCoroutine(Tween(mDurAvatarIn, CURVE.EASE_IN_OUT_BACK, OnAvatarIn));

				mCfgDialog.SpeechNext();
				SpeechSet();
				yield return StartCoroutine(Tween(mDurBubbleIn, CURVE.WHOBBLE, OnBubbleIn));
			} else if(mDebug) {
				mCfgDialog.SequenceReset();
			} else {
				// When this out transition ends, OnTransitionDone sets isDone.
				mWndTransition.StartTransition(false);
			}
		}
	}

	private void AvatarSetup() {
		mCurSide = mCfgDialog.ContentCur().mAvatarSide;
		DialogAvatar avatarCur = (mCurSide == DialogContent.SIDE.LEFT ? mAvatarL : mAvatarR);
		avatarCur.AvatarSet(mCfgDialog.ContentCur().mAvatar, mCurSide == DialogContent.SIDE.RIGHT);
	}

	private void OnTransitionUpdate(bool transIn, float ratio) {
		if(transIn) {
			// Inverted so the tint falls from 1 to 0.5 while transitioning in and rises from 0.5
			// to 1 while transitioning out. For example, ratio 0.4 going in gives 0.5 + 0.6 * 0.5
			// = 0.8.
			ratio = 1f - ratio;
		}
		float tint = 0.5f + (ratio * 0.5f);
		mWndModal.TintSet(tint);
	}

	private void OnTransitionDone(bool isTransIn) {
		if(false == isTransIn) {
			mIsSequenceDone = true;
		}
	}

	private void SpeechSet() {
		DialogBubble bubbleCur = (mCurSide == DialogContent.SIDE.LEFT ? mBubbleL : mBubbleR);
		bubbleCur.ContentSet(mCfgDialog.SpeechCur());
	}

	private IEnumerator Tween(float dur, CURVE curveType, System.Action<float> OnTween) {
		mIsTweening = true;
		// Curve time advances at 1/dur per second. A dur of 0.5 gives vel 2, so at about 60 frames
		// a second it adds roughly 0.033 a frame and ends after about 30 frames.
		float vel = 1f/dur;
		float curveTime = 0f;
		// Callbacks get exactly 0 before the loop and exactly 1 after it. This means the out
		// tweens always reach ratio 0 and deactivate their objects, even when the curve's last
		// sample falls short.
		OnTween(0f);
		AnimationCurve curve = mCurves[(int)curveType];
		while(curveTime < 1f) {
			float ratio = curve.Evaluate(curveTime);
			OnTween(ratio);
			curveTime += vel * Time.smoothDeltaTime;
			yield return new WaitForEndOfFrame();
		}
		OnTween(1f);
		mIsTweening = false;
	}

	private void OnSlideLeft(float ratio) {
		DialogAvatar avatar = (mCurSide == DialogContent.SIDE.LEFT ? mAvatarL : mAvatarR);
		Vector3 posStart = avatar.transform.localPosition;
		posStart.x = -avatar.width;
		Vector3 posEnd = Vector3.zero;
		Vector3 dif = posEnd - posStart;
		avatar.transform.localPosition = posStart + (ratio * dif);
		avatar.alpha = ratio;
	}

	private void OnAvatarIn(float ratio) {
		DialogAvatar avatar = (mCurSide == DialogContent.SIDE.LEFT ? mAvatarL : mAvatarR);
		if(false == avatar.gameObject.activeSelf) {
			avatar.gameObject.SetActive(true);
		}
		avatar.alpha = ratio;
		avatar.transform.localScale = new Vector3(ratio, ratio, 1f);
	}

	private void OnAvatarOut(float ratio) {
		DialogAvatar avatar = (mCurSide == DialogContent.SIDE.LEFT ? mAvatarL : mAvatarR);
		ratio = 1f - ratio;
		avatar.alpha = ratio;
		avatar.transform.localScale = new Vector3(ratio, ratio, 1f);

		if(0f == ratio) {
			avatar.gameObject.SetActive(false);
		}
	}

	private void OnBubbleIn(float ratio) {
		DialogBubble bubble = (mCurSide == DialogContent.SIDE.LEFT ? mBubbleL : mBubbleR);

		if(false == bubble.gameObject.activeSelf) {
			bubble.gameObject.SetActive(true);
		}

		bubble.transform.localScale = Vector3.one * ratio;
		// The bubble rotates from -45 degrees at ratio 0 to 0 degrees at ratio 1.
		bubble.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, (ratio-1f) * 45f));
	}

	private void OnBubbleOut(float ratio) {
		DialogBubble bubble = (mCurSide == DialogContent.SIDE.LEFT ? mBubbleL : mBubbleR);
		ratio = 1f - ratio;
		bubble.transform.localScale = new Vector3(ratio, ratio, 1f);

		if(0f == ratio) {
			bubble.gameObject.SetActive(false);
		}
	}
	
	public void Next() {
		// Clicks made during a tween are ignored.
		if(mIsTweening) {
			return;
		}
		StopCoroutine(NextSequence());
		StartCoroutine(NextSequence());
	}
}
