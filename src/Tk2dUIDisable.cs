/*
 * Watches the tk2dUIItem's enabled flag. When it changes, this turns the collider on or off and
 * dims every child sprite and text to half brightness, or restores them. Awake saves the original
 * colors, and Enabled always works from those saved colors, so repeated calls never compound the
 * dimming.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dUIItem))]
public class Tk2dUIDisable : MonoBehaviour
{

	//-- Fields ---------------------------------------------------
	//[ Properties ] -------------
	private tk2dUIItem mUiItm;
	private Color[] mOriColorTxt;
	private Color[] mOriColorSprite;
	/// <summary>
	/// Starts true, so nothing happens until the item is first seen disabled. An item that is
	/// already disabled dims on the first LateUpdate.
	/// </summary>
	private bool mEnabledState = true;


	
	//-- Unity Methods ---------------------------------------------
	void Awake()
	{
		mUiItm = GetComponent<tk2dUIItem>();


		//-- Save colors
		tk2dTextMesh[] txts = GetComponentsInChildren<tk2dTextMesh>(true);
		mOriColorTxt = new Color[txts.Length];
		for (int i=0; i < txts.Length; ++i)
		{
			mOriColorTxt[i] = txts[i].color;
		}

		tk2dBaseSprite[] sprites = GetComponentsInChildren<tk2dBaseSprite>(true);
		mOriColorSprite = new Color[sprites.Length];
		for (int i=0; i < sprites.Length; ++i)
		{
			mOriColorSprite[i] = sprites[i].color;
		}
	}
	void LateUpdate()
	{
		if (mEnabledState != mUiItm.enabled)
		{
			mEnabledState = mUiItm.enabled;
			Enabled(mUiItm.enabled);
		}
	}




	//-- Methods ------------------------------------
	public void Enabled(bool isEnable)
	{
		// Expects a Collider on this object, alongside the required tk2dUIItem.
		GetComponent<Collider>().enabled = isEnable;

		tk2dBaseSprite[] sprites = GetComponentsInChildren<tk2dBaseSprite>(true);
		tk2dTextMesh[] txts = GetComponentsInChildren<tk2dTextMesh>(true);

		// The children are re-queried here and matched to the saved colors by index, so they must
		// be the same objects in the same order as in Awake.
		for (int i=0; i < sprites.Length; ++i)
		{
			Color col = mOriColorSprite[i];
			// Halves RGB and keeps alpha, for example (0.8, 0.6, 0.4, 1) becomes (0.4, 0.3, 0.2,
			// 1).
			if (!isEnable) col = new Color(col.r * 0.5f, col.g * 0.5f, col.b * 0.5f, col.a);
			sprites[i].color = col;
		}
		for (int i=0; i < txts.Length; ++i)
		{
			Color col = mOriColorTxt[i];
			if (!isEnable) col = new Color(col.r * 0.5f, col.g * 0.5f, col.b * 0.5f, col.a);
			txts[i].color = col;
		}
	}
}
