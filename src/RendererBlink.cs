using UnityEngine;

/// <summary>
/// While enabled, turns the renderers on this object and its children on and off every blinkRate
/// seconds. show sets them at once; disabling the blink leaves them as they are.
/// </summary>
public class RendererBlink : MonoBehaviour {
	[SerializeField]
	private float mBlinkRate = 0.5f;

	//--------------
	private Renderer[] mRenderers;
	private bool mShow = true;
	private float mElapsed;

	public float blinkRate { set { mBlinkRate = value; } }

	public bool show {
		set {
			// Fetched lazily, since owners may set this before Awake has run.
			if(mRenderers==null) {
				mRenderers = GetComponentsInChildren<Renderer>(true);
			}

			mShow = value;
			for(int i=0; i<mRenderers.Length; i++) {
				mRenderers[i].enabled = value;
			}
		}
	}

	//==============================
	void OnEnable() {
		mElapsed = 0f;
	}

	void Update() {
		mElapsed += Time.deltaTime;
		if(mElapsed < mBlinkRate) return;

		mElapsed -= mBlinkRate;
		show = !mShow;
	}
}
