using UnityEngine;

public class TextureFilmStripSetup : MonoBehaviour {

	[SerializeField]
	private Renderer[] mRenderers;
	[SerializeField]
	private Texture[] mTexs;

	[SerializeField]
	private float mDuration;

	Material[] mMats;
	 float mFrameDur;
	float mElapsedTime;
	int mCurIdx;

	void Awake()
	{
		mMats = new Material[mRenderers.Length];
		for (int i = 0; i < mRenderers.Length; i++) {
			mMats [i] = mRenderers [i].material;
		}

		// Seconds per frame; e.g. 2 seconds over 8 textures swaps every 0.25 seconds. An empty
		// texture array divides by zero.
		mFrameDur = mDuration / (float)mTexs.Length;
	}

	void LateUpdate () {
	
		// The frame that swaps does not add delta time, so each cycle is slightly longer than
		// mFrameDur.
		if(mElapsedTime >= mFrameDur)
		{
			for (int i = 0; i < mRenderers.Length; i++) {
				mMats [i].SetTexture ("_CausticTex", mTexs[mCurIdx]);
			}
			mCurIdx = mCurIdx >= mTexs.Length - 1 ? 0 : mCurIdx + 1;
			mElapsedTime = 0;
		}
		else
		{
			mElapsedTime += Time.smoothDeltaTime;
		}
	}
}
