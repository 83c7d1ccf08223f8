/*
 * Runs a HUD toggle button for one unit type: it shows an available or unavailable panel, tints
 * its sprites when the unit is deployed or destroyed, shows an HP bar, and slides the button up a
 * little while it is toggled on. Awake hooks the toggle's OnToggle callback and caches the
 * collider. Start records the resting local position that every slide is measured from.
 * Subscribers to mOnToggleOn are called when the toggle turns on, before the slide starts.
 * Subscribers to mOnDestroy are called after the destroyed visuals are applied.
 */
using UnityEngine;
using System;
using System.Collections;


public class BtnHudDeploy : MonoBehaviour
{

	//-- Actions ---------------------------------------------------
	public event Action<BtnHudDeploy> mOnToggleOn;
	public event Action<BtnHudDeploy> mOnDestroy;



	//-- Fields ---------------------------------------------------
	//[ Inspector ] --------------------------------
	[SerializeField] private GameObject mPanelAvailable;
	[SerializeField] private GameObject mPanelUnavailable;
	[SerializeField] private GameObject mSpriteCross;
	[SerializeField] private tk2dBaseSprite mSpriteOn;
	[SerializeField] private tk2dBaseSprite mSpriteOff;
	[SerializeField] private tk2dBaseSprite mImgUnit;
	[SerializeField] private UNITS mType = UNITS.NONE;
	[SerializeField] private tk2dUIProgressBar mBarHp;

	//[ Properties ] -------------------------------
	private tk2dUIToggleButton mToggle;
	private Transform mTrans;
	private Vector3 mPos;
	/// <summary>
	/// Holds the toggle state that OnToggle last acted on, so a callback that reports an unchanged
	/// state does nothing.
	/// </summary>
	private bool mIsOn;
	/// <summary>
	/// Holds the running slide coroutine so that a new toggle change can stop it before starting
	/// another.
	/// </summary>
	private Coroutine mAnimRoutine;
	private STATE mCurState;
	private Collider mBoxColl;




	//-- Properties ------------------------------------------------------------
	public UNITS type
	{
		get
		{
			return mType;
		}
		// NONE switches the button to UNAVAILABLE. Any other value only swaps the avatar sprite
		// and leaves the state unchanged.
		set
		{
			mType = value;
			if (mType == UNITS.NONE)
			{
				StateSet(STATE.UNAVAILABLE);
			}
			else
			{
				mImgUnit.SetSprite(GlobalDataGame.SpriteAvatarNameGet(value));
			}
		}
	}
	public tk2dUIToggleButton btnToggle { get { return mToggle; } }
	public STATE curState { get { return mCurState; } }
	/// <summary>
	/// Measured from the available panel even while that panel is hidden.
	/// </summary>
	public Vector3 posCenter { get { return mPanelAvailable.transform.position; }}





	//-- Unity Methods ---------------------------------------------
	private void Awake()
	{
		mToggle = GetComponent<tk2dUIToggleButton>();
		mToggle.OnToggle += OnToggle;
		mBoxColl = GetComponent<Collider>();
	}
	private void Start()
	{
		// Captured once as the rest position. Both slide targets are computed from it.
		mTrans = mToggle.transform;
		mPos = mTrans.localPosition;
	}


	//-- Methods ------------------------------------
	public void StateSet(STATE curState)
	{
		// READY and UNAVAILABLE swap the panels and the collider. DEPLOYED and DESTROYED only tint
		// and adjust, so whichever panel was showing stays visible.
		switch (curState)
		{
		case STATE.READY:
			mPanelAvailable.SetActive(true);
			mPanelUnavailable.SetActive(false);
			mBoxColl.enabled = true;
			break;
		case STATE.UNAVAILABLE:
			mPanelAvailable.SetActive(false);
			mPanelUnavailable.SetActive(true);
			mBoxColl.enabled = false;
			break;
		// Forces the toggle off in addition to greying the button.
		case STATE.DEPLOYED:
			mSpriteOn.color = Color.gray;
			mSpriteOff.color = mSpriteOn.color;
			mImgUnit.color = mSpriteOn.color;
			mToggle.IsOn = false;
			break;
		case STATE.DESTROYED:
			mSpriteOn.color = Color.red;
			mSpriteOff.color = mSpriteOn.color;
			mImgUnit.color = mSpriteOn.color;
			mSpriteCross.SetActive(true);
			mBoxColl.enabled = false;
			mBarHp.Value = 0f;
			break;
		}
		mCurState = curState;
	}

	/// <summary>
	/// Update hp bar
	/// </summary>
	/// <param name="hpCur">current/temp hp</param>
	/// <param name="hpMax">max/original hp</param>
	public void BarHpUpdate(float hpCur, int hpMax)
	{
		// Gives the fill ratio, for example 30 of 120 HP gives 0.25. The division is done in
		// floating point, so an hpMax of 0 gives infinity or NaN rather than an exception.
		mBarHp.Value = hpCur / hpMax;
	}
	/// <summary>
	/// Disabled btn hud, destroy state the state before deployed
	/// </summary>
	public void BtnStateSetDestroyed()
	{
		// The destroyed visuals are applied before listeners run, so they see curState already set
		// to DESTROYED.
		StateSet(STATE.DESTROYED);
		if (mOnDestroy != null)
		{
			mOnDestroy(this);
		}
	}

	//-- Private Methods ------------------------------
	void OnToggle(tk2dUIToggleButton toggle)
	{
		if (mIsOn == toggle.IsOn)
		{
			return;
		}
		mIsOn = toggle.IsOn;

		// Stops the previous slide so that two coroutines never write mTrans.localPosition in the
		// same frame.
		if (mAnimRoutine != null)
		{
			StopCoroutine(mAnimRoutine);
		}

		if (toggle.IsOn)
		{
			if (mOnToggleOn != null)
			{
				mOnToggleOn(this);
			}
			// When the toggle is on, the target is 0.03 local units above the rest position. When
			// it is off, the target is the rest position itself.
			mAnimRoutine = StartCoroutine(AnimSlideUp(mPos + new Vector3(0f, 0.03f, 0f)));
		}
		else
		{
			mAnimRoutine = StartCoroutine(AnimSlideUp(mPos));
		}
	}
	/// <summary>
	/// Each frame moves the button a fraction smoothDeltaTime*20 of the remaining distance, which
	/// is about 0.33 at 60 fps. The loop ends once the squared distance is at most 0.00001 (about
	/// 0.003 units), and then the position is snapped exactly to dest.
	/// </summary>
	IEnumerator AnimSlideUp(Vector3 dest)
	{
		float dSqr = 1f;
		// dSqr is measured before each step, so the loop always runs at least one frame.
		while (dSqr > 0.00001f)
		{
			dSqr = (dest - mTrans.localPosition).sqrMagnitude;
			mTrans.localPosition = Vector3.Lerp(mTrans.localPosition, dest, Time.smoothDeltaTime * 20f);
			yield return new WaitForEndOfFrame();
		}
		mTrans.localPosition = dest;
	}



	//-- Enum -------------------------------------------------------------------
	public enum STATE
	{
		READY,
		DEPLOYED,
		DESTROYED,
		UNAVAILABLE,
	}
}
