/*
 * One spot-the-difference item with two looks. While not found it shows its defect, as hidden
 * renderers or the defect texture; once found it shows visible renderers or the normal texture.
 * Init must run before Activate, which uses the cached Rigidbody.
 */
using UnityEngine;

public class ItmAttr : MonoBehaviour
{	
	public enum STATE {
		DEACTIVATE,
		ACTIVATE,
		FOUND,
		NOT_FOUND
	}

	public enum DEFECT_TYPE {
		SHOW_HIDE,
		TEX
	}

	[SerializeField] private Renderer[] mRends;
	[SerializeField] private DEFECT_TYPE mDefectType;

	private bool mActivated = false;
	private bool mFounded = false;
	
    private Rigidbody mBody;
	private Material[] mMats;
	private Texture mTexNormal;
	private Texture mTexDefect;

	public Rigidbody body {
		get {
			return mBody;
		}
	}
	
	public bool founded {
		get {
			return mFounded;
		}
		
		set {
			if(mFounded == value) {
				return;
			}

			mFounded = value;			
			StateSet();
		}
	}

	#region Public
	public void Init(Texture texNormal, Texture texDefect) {		
		mTexNormal = texNormal;
		mTexDefect = texDefect;

		mBody = GetComponent<Rigidbody>();

		mMats = new Material[mRends.Length];
		if(mDefectType == DEFECT_TYPE.TEX) {
			for(int i = 0; i < mRends.Length; i++) {
				// Renderer.material gives each renderer its own material instance, so later
				// texture swaps leave shared materials untouched.
				mMats[i] = mRends[i].material;
			}
		}
	}

	public void Activate(bool activate) {
		gameObject.SetActive(activate);
		mActivated = activate;
        mBody.detectCollisions = mActivated;
		
		// A newly activated item starts unfound and so shows its defect; a deactivated one is
		// marked found.
		mFounded = !activate;
		StateSet();
	}
	#endregion

	#region Private
	void StateSet() {
		// Inactive items skip every visual update, so founded changes on them only change the
		// flag.
		if(!mActivated) {
			return;
		}
		
		switch(mDefectType) {
		case DEFECT_TYPE.SHOW_HIDE:
			for(int i = 0; i < mRends.Length; i++) {
				
				if(mRends[i] == null) {
					Debug.LogError("MISSING:" + gameObject.name);
				}
				
				mRends[i].gameObject.SetActive(mFounded);
			}
			break;
		
		case DEFECT_TYPE.TEX:
			Texture tex = mFounded ? mTexNormal : mTexDefect;
			for(int i = 0; i < mMats.Length; i++) {
				mMats[i].SetTexture("_MainTex", tex);
			}
			break;
		}
	}
	#endregion
}
