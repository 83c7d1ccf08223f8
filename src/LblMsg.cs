/*
 * Shows a text label by activating its object and popping it in: a coroutine scales it along the
 * serialized curve over a given duration, then snaps it to full size. ContentSet also replaces the
 * text, and optionally the color, and replays the pop. Hide only deactivates the object.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(tk2dTextMesh))]
public class LblMsg : MonoBehaviour 
{
	[SerializeField]AnimationCurve mCurve;
	tk2dTextMesh mLbl;
	Transform mTrans;

	public bool isShown{ get{ return gameObject.activeSelf;  } }

	void Awake()
	{
		mLbl = GetComponent<tk2dTextMesh>();
		mTrans = GetComponent<Transform>();
	}

	public void ContentSet(string content, Color col, float duration = 0.3f)
	{
		// Activated first: a label hidden before its Awake (SceneRtsGameArmament.OnAwake) has no
		// text mesh until then.
		ContentSet( content, duration );
		mLbl.color = col;
	}
	public void ContentSet(string content, float duration = 0.3f)
	{
		// Unity cannot start a coroutine on an inactive object, so activation must come before
		// StartCoroutine.
		gameObject.SetActive(true );
		mLbl.text = content;
		StartCoroutine(AnimScale(duration));
	}
	
	public void Show(float duration = 0.3f)
	{
		gameObject.SetActive(true);
		StartCoroutine(AnimScale(duration));
	}
	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public IEnumerator AnimScale(float duration)
	{
		// Maps elapsed time onto curve time 0 to 1: with duration 0.3, vel is about 3.33, so at
		// 0.15 s the curve is sampled at 0.5. A duration of zero or less skips the loop entirely.
		float vel = 1f/duration;
		float elapsedTime = 0f;
		
		while (elapsedTime < duration)
		{
			float ratio = mCurve.Evaluate( vel * elapsedTime );
			mTrans.localScale = new Vector3( ratio, ratio, 1f );
			elapsedTime += Time.smoothDeltaTime;
			yield return new WaitForEndOfFrame();
		}
		
		// Ends at exact full size, whatever the curve's last sampled value was.
		mTrans.localScale = Vector3.one;
	}
}
