/*
 * Switches between the Air, GBAD and Build panels: a click on any of the three tab buttons hides
 * all three panels, then shows the one that matches the button.
 */
using UnityEngine;

public class PanelTab : MonoBehaviour
{
	[SerializeField] tk2dUIItem mBtnAir;
	[SerializeField] tk2dUIItem mBtnGBAD;
	[SerializeField] tk2dUIItem mBtnBuild;

	[Space(10)]
	[SerializeField] GameObject mPanelAir;
	[SerializeField] GameObject mPanelGBAD;
	[SerializeField] GameObject mPanelBuild;
	
	void Awake()
	{
		mBtnAir.OnClickUIItem += OnBtnUp;
		mBtnGBAD.OnClickUIItem += OnBtnUp;
		mBtnBuild.OnClickUIItem += OnBtnUp;
	}

	void OnBtnUp(tk2dUIItem curBtn)
	{
		mPanelAir.SetActive(false);
		mPanelGBAD.SetActive(false);
		mPanelBuild.SetActive(false);
		
		// Anything other than the Air or GBAD button falls through to Build; only these three
		// buttons are subscribed.
		if(curBtn == mBtnAir)
			mPanelAir.SetActive(true);
		else if(curBtn == mBtnGBAD)
			mPanelGBAD.SetActive(true);
		else
			mPanelBuild.SetActive(true);
	}
}
