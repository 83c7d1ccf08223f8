using UnityEngine;
using System.Collections;

/// <summary>
/// Fades the sprites and labels on this object and its children in and out by their alpha.
/// isVisible is the state faded towards, so it changes as soon as a fade starts.
/// </summary>
public class SpriteFader : MonoBehaviour {
	/// <summary>
	/// The state at Awake: hidden items start at alpha 0.
	/// </summary>
	[SerializeField]
	private bool mIsVisible;

	//--------------
	private tk2dBaseSprite[] mSprites;
	private tk2dTextMesh[] mLbls;
	private float mAlpha = 1f;

	public bool isVisible { get { return mIsVisible; } }

	//==============================
	void Awake() {
		AlphaSet(mIsVisible ? 1f : 0f);
	}

	//================================
	public void FadeIn(float dur) {
		FadeTo(true, dur);
	}

	public void FadeOut(float dur) {
		FadeTo(false, dur);
	}

	private void FadeTo(bool visible, float dur) {
		mIsVisible = visible;
		StopAllCoroutines();

		float alphaTo = visible ? 1f : 0f;
		// Coroutines do not run on inactive objects, so the fade is skipped there.
		if(!gameObject.activeInHierarchy || dur <= 0f) {
			AlphaSet(alphaTo);
			return;
		}
		StartCoroutine(Fade(mAlpha, alphaTo, dur));
	}

	private IEnumerator Fade(float alphaFrom, float alphaTo, float dur) {
		float elapsed = 0f;
		while(elapsed < dur) {
			AlphaSet(Mathf.Lerp(alphaFrom, alphaTo, elapsed / dur));
			yield return null;
			elapsed += Time.deltaTime;
		}
		AlphaSet(alphaTo);
	}

	private void AlphaSet(float alpha) {
		// Fetched lazily, since a fade may be asked for before Awake has run.
		if(mSprites==null) {
			mSprites = GetComponentsInChildren<tk2dBaseSprite>(true);
			mLbls = GetComponentsInChildren<tk2dTextMesh>(true);
		}

		mAlpha = alpha;
		for(int i=0; i<mSprites.Length; i++) {
			Color col = mSprites[i].color;
			col.a = alpha;
			mSprites[i].color = col;
		}
		for(int i=0; i<mLbls.Length; i++) {
			Color col = mLbls[i].color;
			col.a = alpha;
			mLbls[i].color = col;
		}
	}
}
