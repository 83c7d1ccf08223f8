/*
 * Shows a yes/no prompt that follows a transform above the given renderers. BtnSetup activates the
 * panel, places the group one expanded bounds height above, and slides the two buttons in from
 * opposite sides over 0.2. Clicks are mapped back to YES, NO or NONE and raised through
 * mOnBtnClick.
 */
using UnityEngine;

public class PanelYesNo : MonoBehaviour
{	
	public enum BTN
	{
		NONE = -1,
		YES,
		NO,
	}

	public event System.Action<BTN> mOnBtnClick;

	/// <summary>
	/// Indexed by BTN cast to int, so YES must be element 0 and NO element 1.
	/// </summary>
	[EnumArrayMap(typeof(BTN))]
	[SerializeField] Tk2dUIAnimator[] mBtns;
	[SerializeField] Tk2dUIFollowTransform mGroup;
	[SerializeField] AnimationCurve mCurve;
	
	void Start()
	{
		for(int i = 0; i < mBtns.Length ; ++i )
			mBtns[i].uiItm.OnClickUIItem += OnBtnClick;
	}
	#region Interface methods
	public void BtnSetup(Transform follow, Renderer[] rends , float expand)
	{
		gameObject.SetActive(true);
		
		Bounds bounds = Util.BoundsGet(rends);
		bounds.Expand(expand);
		mGroup.FollowObjectSet(follow, rends, new Vector3(0f, bounds.size.y, 0f));

		float animTime = 0.2f;
		mBtns[(int)BTN.YES].AnimateIn(animTime, 0f, Vector3.right * 0.2f,mCurve);
		mBtns[(int)BTN.NO].AnimateIn(animTime, 0f, Vector3.left * 0.2f, mCurve);
	}
	#endregion

	#region Events
	void OnBtnClick(tk2dUIItem itm)
	{
		if(mOnBtnClick != null)
			mOnBtnClick(BtnTypeGet(itm));
	}
	#endregion

	#region UTIL methods
	BTN BtnTypeGet(tk2dUIItem itm)
	{
		for(int i = 0; i < mBtns.Length; ++i)
		{
			if(mBtns[i].uiItm == itm)
				return (BTN)i;
		}
		
		// Returned for an item not among mBtns, so listeners must handle NONE.
		return BTN.NONE;
	}
	#endregion
}
