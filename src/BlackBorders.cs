using UnityEngine;
using System;
using System.Collections;

public class BlackBorders : MonoBehaviour {

	[SerializeField] private Transform mTop;
	[SerializeField] private Transform mBot;
	[SerializeField] private AnimationCurve mCurve;
	[SerializeField] private float mDur = 1;
	[SerializeField] private float mBorderH = 1;

	/// <summary>
	/// Resting local y of each border, cached in Awake; every slide position is an offset from
	/// these.
	/// </summary>
	private float mStartTop;
	private float mStartBot;
	private bool mIsSliding = false;

	public bool isSliding { get { return mIsSliding; } }

	void Awake () {
		mStartTop = mTop.localPosition.y;
		mStartBot = mBot.localPosition.y;
	}

	public void SlideIn (Action onDoneCb) {
		mTop.gameObject.SetActive(true);
		mBot.gameObject.SetActive(true);
		StartCoroutine(SlideUpdate(OnSlideIn, onDoneCb));
	}

	public void SlideOut (Action onDoneCb) {
		StartCoroutine(SlideUpdate(OnSlideOut, onDoneCb));
	}

	private IEnumerator SlideUpdate (Action<float> onSlideCb, Action onDoneCb) {
		mIsSliding = true;

		// Curve time goes from 0 to 1 over mDur seconds: mDur 2 gives vel 0.5, about 0.0083 per
		// frame at 60 fps.
		float vel = 1.0f / mDur;
		float curveTime = 0;

		onSlideCb(0);

		while (curveTime < 1) {
			float ratio = mCurve.Evaluate(curveTime);
			onSlideCb(ratio);
			curveTime += vel * Time.smoothDeltaTime;
			yield return new WaitForEndOfFrame();
		}

		mIsSliding = false;
		// Forces the exact end pose, since the last sample the loop evaluated was taken before
		// curveTime passed 1.
		onSlideCb(1);
		if (onDoneCb != null)
			onDoneCb();
	}

	private void OnSlideIn (float ratio) {
		// Top moves down and bottom moves up by ratio times mBorderH; ratio 0.5 with mBorderH 1
		// puts top 0.5 below rest.
		BorderYSet(mTop, mStartTop + ratio * -mBorderH);
		BorderYSet(mBot, mStartBot + ratio * mBorderH);
	}

	private void OnSlideOut (float ratio) {
		BorderYSet(mTop, mStartTop - mBorderH + ratio * mBorderH);
		BorderYSet(mBot, mStartBot + mBorderH + ratio * -mBorderH);

		// The final call with ratio 1 hides both borders once they are back at rest.
		if (ratio == 1) {
			mTop.gameObject.SetActive(false);
			mBot.gameObject.SetActive(false);
		}
	}

	private void BorderYSet (Transform border, float y) {
		Vector3 p = border.localPosition;
		p.y = y;
		border.localPosition = p;
	}
}
