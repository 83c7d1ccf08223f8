/*
 * Shows a countdown number that grows along mCurve over one second each time TimeSet is called. It
 * deactivates its object once a count of zero or less has finished animating; OnEnable leaves it
 * hidden until the first TimeSet.
 */
using UnityEngine;

public class CountdownSprite : MonoBehaviour {
	private const int START_TIME = 3;
	private tk2dSprite mSprite;
	[SerializeField]
	private AnimationCurve mCurve;
	private float mAnimTime;
	private int mTimeCur = -1;

	private void Awake() {
		mSprite = GetComponent<tk2dSprite>();
	}

	private void OnEnable() {
		mAnimTime = 1f;
		mTimeCur = -1;
		mSprite.scale = Vector3.zero;
	}

	private void Update() {

		if(mAnimTime < 1f) {
			float val = mCurve.Evaluate(mAnimTime);
			mSprite.scale = new Vector3(val, val, val);
			mAnimTime += Time.deltaTime;

			//done animating and count is 0
			if(0 >= mTimeCur && mAnimTime >= 1f) {
				gameObject.SetActive(false);
			}
		}
	}

	public void TimeSet(int curTime) {

		// Counts above 3 are ignored; TimeSet(2) shows the sprite named num2.
		if(curTime > START_TIME) {
			return;
		}

		mSprite.SetSprite(mSprite.GetSpriteIdByName("num"+curTime));
		mTimeCur = curTime;

		mSprite.scale = Vector3.zero;
		mAnimTime = 0f;
	}
}
