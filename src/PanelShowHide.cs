/*
 * Pages between layout panels: releasing the prev or next button deactivates this panel's
 * GameObject and activates the linked panel. A button left unassigned is simply not wired, so that
 * direction does nothing.
 */
using UnityEngine;

public class PanelShowHide : MonoBehaviour
{
	[SerializeField] tk2dUIItem mBtnPrev;
	[SerializeField] tk2dUIItem mBtnNext;

	[SerializeField] tk2dUILayoutContainer mPanelPrev;
	[SerializeField] tk2dUILayoutContainer mPanelNext;

	tk2dUILayoutContainer mPanelCur;

	void Awake()
	{
		mPanelCur = GetComponent<tk2dUILayoutContainer>();

		if(mBtnPrev != null)
			mBtnPrev.OnUp += OnBtnPrev;

		if(mBtnNext != null)
			mBtnNext.OnUp += OnBtnNext;
	}

	void OnBtnPrev()
	{
		mPanelCur.gameObject.SetActive(false);
		mPanelPrev.gameObject.SetActive(true);
	}

	void OnBtnNext()
	{
		mPanelCur.gameObject.SetActive(false);
		mPanelNext.gameObject.SetActive(true);
	}
}
