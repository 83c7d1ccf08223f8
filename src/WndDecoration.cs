/*
 * Decoration catalogue window: a scroll list of fixed decoration entries, each with a
 * render-texture preview, plus left and right scroll buttons. On wake each entry is linked to the
 * preview material of its decoration and to a shared mask material clone. Every late update
 * enables the scroll buttons by scroll position and renders only the entries in view. Counts can
 * be set per decoration from outside, and entry clicks are passed on with their decoration type
 * and item index.
 */
using UnityEngine;
using System;

public class WndDecoration : WndModalTransitionBase<WndDecoration.BTN> 
{
	public enum BTN
	{
		CLOSE,
		SCROLL_L,
		SCROLL_R
	}

	[EnumArrayMapAttribute(typeof(BTN))]
	[SerializeField] private tk2dUIItem[] mBtns;

	[SerializeField] private ScrollAreaDecoration mScrollArea;

	[SerializeField] private GameObject mPreviewItm;
	
	[EnumArrayMapAttribute(typeof(DECORATIONS))]
	[SerializeField] [Space(10)] private RenderTextureAssign.Attr[] mRenTexSubjects;
    private RenderTextureAssign mRenTexAssign;

	[SerializeField] private MaterialMaskClone mMatCloneAssign = new MaterialMaskClone();

	public event Action<DECORATIONS, int> mOnDecoClicked;

	protected override void OnAwake()
	{
		mMatCloneAssign.Init(mScrollArea.contentPrefab.gameObject);

		mRenTexAssign = mPreviewItm.GetComponentInChildren<RenderTextureAssign>();
        mRenTexAssign.Init(mRenTexSubjects);

        // Entries are added in this order with a count of 0. Each one takes the preview material
        // from the render-texture slot indexed by its enum value.
        DECORATIONS[] decos = {DECORATIONS.CRATE, DECORATIONS.CAMP, DECORATIONS.CONTAINER_A, DECORATIONS.CONTAINER_B, DECORATIONS.CRANE, 
								DECORATIONS.EX_TENT, DECORATIONS.EX_CONTAINER, DECORATIONS.EX_BANNER, DECORATIONS.EX_DISPLAY};
		for(int i=0; i<decos.Length; ++i)
		{
			var entry = mScrollArea.EntryAdd(decos[i], 0, mRenTexAssign.TargetAttrGet((int)decos[i]).targetMat);
			entry.mOnClick += OnItmClicked;

			mMatCloneAssign.Assign(entry.gameObject);
		}
	}

	void LateUpdate()
	{
		var scrollL = mBtns[(int)BTN.SCROLL_L];
		var scrollR = mBtns[(int)BTN.SCROLL_R];
		// At ratio 0 only the right button works, at 1 only the left one, and in between both
		// work.
		scrollL.enabled = mScrollArea.curRatio > 0.0f;
		scrollR.enabled = mScrollArea.curRatio < 1.0f;

		for(int i=0; i<mScrollArea.entryCount; ++i)
		{
			var entry = mScrollArea.ContentGet(i);
			bool withinViewArea = mScrollArea.IsWithinViewArea(entry.pos);
			entry.showAvatar = withinViewArea;
			// Off-screen entries stop rendering their preview subject, so each frame draws only
			// the visible previews.
			mRenTexSubjects[(int)entry.type].render = withinViewArea;
		}
	}

	/// <summary>
	/// The preview object is shown and hidden together with this window.
	/// </summary>
	void OnEnable()
	{
		mPreviewItm.SetActive(true);
	}

	void OnDisable()
	{
		mPreviewItm.SetActive(false);
	}

	public void DecoCountSet(DECORATIONS deco, int count)
	{
		// Does nothing when no entry has this decoration type; ContentGet returns the first match.
		var curDeco = ContentGet(deco);
		if(curDeco != null)
			curDeco.CountSet(count);
	}

	BtnDecoration ContentGet(DECORATIONS deco)
	{
		for(int i=0; i<mScrollArea.entryCount; ++i)
		{
			var entry = mScrollArea.ContentGet(i);
			if(entry.type == deco)
				return entry;
		}

		return null;
	}

	private void OnItmClicked(BtnDecoration btn)
	{
		if(mOnDecoClicked != null)
			mOnDecoClicked(btn.type, btn.itmIdx);
	}

	protected override void OnBtnClicked(BTN btnId)
	{
		switch(btnId)
		{
		case BTN.SCROLL_L:
			mScrollArea.ScrollPrev();
			break;
		case BTN.SCROLL_R:
			mScrollArea.ScrollNxt();
			break;
		}
	}

	protected override tk2dUIItem[] BtnsGet()
	{
		return mBtns;
	}
}
