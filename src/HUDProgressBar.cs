/*
 * Shows a value against a cap both as a bar fill fraction and as a "value / cap" label, either at
 * once or animated over the bar's duration.
 */
using UnityEngine;

public class HUDProgressBar : MonoBehaviour
{	
	public int cap
	{
		set { mCap = value; }
	}

	NumberAnimator mLbl;
	Tk2dUIProgressBarExtAnim mBarAnim;
	int mCap = 100 ;
	
		#region PUBLIC - Unity methods
	void Awake()
	{
		mLbl = GetComponentInChildren<NumberAnimator>();
		mBarAnim = GetComponent<Tk2dUIProgressBarExtAnim>();		
	}
		#endregion
		
		#region Interface methods
	public void ValueSet(int barValue, bool animate = true)
	{
		ValueSet(barValue, barValue, animate);
	}

	public void ValueSet(int lblValue, int barValue, bool animate = true)
	{
		// Example: with the default cap of 100 and barValue 40 the bar gets 0.4 and the label
		// reads 40 / 100; a cap of 0 gives infinity or NaN.
		float pct = (float)barValue / (float)mCap;
		string capTxt = Util.StrNumberFormat(mCap);
	
		if(!animate)
		{
			mBarAnim.ValueSet(pct);
			mLbl.ValueSet(lblValue, " / "+capTxt);

			return;
		}

		mBarAnim.Value = pct;
		mLbl.ValueSet(lblValue, mBarAnim.duration, " / "+capTxt);
	}
		#endregion
}
