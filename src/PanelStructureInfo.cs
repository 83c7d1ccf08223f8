/*
 * Pops up an action menu around a selected structure. BtnSetup makes the top and bottom button
 * groups follow the given transform around the renderers' bounds and shows only the action buttons
 * whose flags are set in the mask. It spaces those buttons evenly in a centred row and animates
 * them in one after another, and the two rotate buttons always animate in. Presses, clicks, holds
 * and releases are mapped back to a BTN value and raised again through the four public events.
 */
using UnityEngine;

public class PanelStructureInfo : MonoBehaviour
{
	public event System.Action<BTN> mOnBtnDown;
	public event System.Action<BTN> mOnBtnClick;
	public event System.Action<BTN> mOnBtnHold;
	public event System.Action<BTN> mOnBtnRelease;

	public enum BTN
	{
		NONE = -1,
		INFO,
		UPGRADE,
		EQUIP_GBAD,
		EQUIP_JET,
		REMOVE,
		ROT_L,
		ROT_R,
	}

	/// <summary>
	/// Bit flags for btnMask; flag 2^i belongs to BTN value i from INFO to REMOVE, so masks combine
	/// with |, e.g. BTN_INFO | BTN_REMOVE = 17.
	/// </summary>
	public const short BTN_INFO = 1;
	public const short BTN_UPGRADE = 2;
	public const short BTN_EQUIP_GBAD = 4;
	public const short BTN_EQUIP_JET = 8;
	public const short BTN_REMOVE = 16;
	
	/// <summary>
	/// Indexed by BTN cast to int, so entries must follow the enum order INFO through ROT_R.
	/// </summary>
	[EnumArrayMap(typeof(BTN))]
	[SerializeField] Tk2dUIAnimator[] mBtns;

	[SerializeField] AnimationCurve mCurve;

	[SerializeField] Tk2dUIFollowTransform mGroupTop;
	[SerializeField] Tk2dUIFollowTransform mGroupBot;

	[SerializeField] Tk2dUiItmHold mRotL;
	[SerializeField] Tk2dUiItmHold mRotR;

	[SerializeField] float mAnimDur = 1f;

	void Start()
	{
		for(int i = 0; i < mBtns.Length ; ++i )
		{
			mBtns[i].uiItm.OnClickUIItem += OnBtnClick;
			mBtns[i].uiItm.OnDownUIItem += OnBtnDown;
		}

		// Hold and release come from separate hold components, and their items map to a BTN only
		// if they match an entry in mBtns.
		mRotL.mOnHold += OnBtnHold;
		mRotR.mOnHold += OnBtnHold;

		mRotL.mOnRelease += OnBtnRelease;
		mRotR.mOnRelease += OnBtnRelease;
	}
		#region Interface methods
	public void BtnSetup(Transform follow, Renderer[] rends , int btnMask, float expand)
	{
		gameObject.SetActive(true);
		
		Bounds bounds = Util.BoundsGet(rends);
		bounds.Expand(expand);
		// The top group sits one full bounds height above the follow point and the bottom group
		// half a height below it.
		mGroupTop.FollowObjectSet(follow, rends, new Vector3(0f, bounds.size.y, 0f));
		mGroupBot.FollowObjectSet(follow, rends, new Vector3(0f, -bounds.extents.y, 0f));
		
		// Hides INFO through REMOVE first so buttons from an earlier setup do not stay visible;
		// the rotate buttons are not hidden.
		for(int i = 0; i <= (int)BTN.REMOVE; ++i)
			mBtns[i].gameObject.SetActive(false);
		
		System.Collections.Generic.List<Tk2dUIAnimator> animBtns = new System.Collections.Generic.List<Tk2dUIAnimator>();
		
		if(MaskEval(BTN_INFO,btnMask))
			animBtns.Add(mBtns[(int)BTN.INFO]);
		if(MaskEval(BTN_UPGRADE, btnMask))
			animBtns.Add(mBtns[(int)BTN.UPGRADE]);
		if(MaskEval(BTN_EQUIP_GBAD,btnMask))
			animBtns.Add(mBtns[(int)BTN.EQUIP_GBAD]);
		if(MaskEval(BTN_EQUIP_JET,btnMask))
			animBtns.Add(mBtns[(int)BTN.EQUIP_JET]);
		if(MaskEval(BTN_REMOVE, btnMask))
			animBtns.Add(mBtns[(int)BTN.REMOVE]);
		
		float distB = 0.25f;
		// Example: three chosen buttons give totalDist 0.5 and halfDist 0.25, so they sit at x =
		// -0.25, 0 and 0.25; a single button sits at 0.
		float totalDist = (animBtns.Count - 1)* distB;
		float halfDist = totalDist * 0.5f;
		
		// Each button starts a quarter of mAnimDur after the one before, so with the default of 1
		// the third begins at 0.5.
		float delay = 0.25f * mAnimDur;
		for(int i = 0; i < animBtns.Count; ++i)
		{
			Tk2dUIAnimator anim = animBtns[i];
			anim.gameObject.SetActive(true);
			anim.desiredPos = new Vector3(-halfDist + i * distB, 0f, 0f);
			anim.AnimateIn(mAnimDur, i * delay, new Vector3(0f, -0.2f, 0f), mCurve);
		}
		
		mBtns[(int)BTN.ROT_L].AnimateIn(mAnimDur, 0f, Vector3.right * 0.2f,mCurve);
		mBtns[(int)BTN.ROT_R].AnimateIn(mAnimDur, 0f, Vector3.left * 0.2f, mCurve);
	}

	public void BtnEnable(BTN id, bool enable)
	{
		mBtns[(int)id].uiItm.enabled = enable;
	}

	public Vector3 BtnPosGet(BTN id)
	{
		return mBtns[(int)id].desiredPosWorld;
	}

	bool MaskEval(int flag, int mask)
	{
		// True only when every bit of flag is also set in mask; for the single-bit constants this
		// is a plain bit test.
		return ((flag & mask) == flag);
	}
		#endregion

		#region Events
	void OnBtnClick(tk2dUIItem itm)
	{
		if(mOnBtnClick != null)
			mOnBtnClick(BtnTypeGet(itm));
	}
	

	void OnBtnDown(tk2dUIItem itm)
	{
		if(mOnBtnDown != null)
			mOnBtnDown(BtnTypeGet(itm));
	}
	
	void OnBtnHold(tk2dUIItem itm)
	{
		if(mOnBtnHold != null)
			mOnBtnHold(BtnTypeGet(itm));
	}

	void OnBtnRelease(tk2dUIItem itm)
	{
		if(mOnBtnRelease != null)
			mOnBtnRelease(BtnTypeGet(itm));
	}

		#endregion
		#region UTIL methods
		/// <summary>
		/// Maps an item back to its BTN by array position and returns NONE for an item not in
		/// mBtns.
		/// </summary>
		BTN BtnTypeGet(tk2dUIItem itm)
		{
			for(int i = 0; i < mBtns.Length; ++i)
			{
				if(mBtns[i].uiItm == itm)
					return (BTN)i;
			}
			
			return BTN.NONE;
		}
		#endregion

}
