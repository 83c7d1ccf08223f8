/*
 * Holds two labels, a heading and a value, and fills them with either a cost or a level.
 */
using UnityEngine;

public class BtnVocation : MonoBehaviour
{

	//-- Fields ---------------------------------------------------
	//[ Inspector ] --------------------------------
	[SerializeField] private tk2dTextMesh mLblPrimary;
	[SerializeField] private tk2dTextMesh mLblSecondary;


	//-- Properties ------------------------------------------------------------
	public tk2dTextMesh lblPri { get { return mLblPrimary;}}
	public tk2dTextMesh lblSec { get { return mLblSecondary; }}





	//-- Methods ------------------------------------
	public void LblSetCost(string heading, int cost)
	{
		mLblPrimary.text = heading;
		// The cost goes through Util.StrNumberFormat, while levels use plain ToString.
		mLblSecondary.text = Util.StrNumberFormat(cost);
	}
	public void LblSetLvl(string heading, int lvl)
	{
		mLblPrimary.text = heading;
		mLblSecondary.text = lvl.ToString();
	}
	/// <summary>
	/// Changes only the value label and leaves the existing heading.
	/// </summary>
	public void LblSetLvl(int lvl)
	{
		mLblSecondary.text = lvl.ToString();
	}
}
