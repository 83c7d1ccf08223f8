/*
 * Drives one draggable deploy slot button through three visual states. StateSet shows either the
 * available or the unavailable panel, turns the collider on only for AVAILABLE, and tints the unit
 * image and panel sprite white or gray. Awake caches the collider and tk2dUIItem from the same
 * GameObject, so StateSet and uiItm depend on Awake having run first. ImgUnitSet swaps the unit
 * image by sprite name.
 */
using UnityEngine;

/// <summary>
/// Controls the LOGIC of components that exist within BtnHudDeployDrag PREFAB.
/// </summary>
public class BtnHudDeployDrag : MonoBehaviour
{
	public enum STATES
	{
		AVAILABLE,
		DEPLOYED,
		UNAVAILABLE
	}

	#region PUBLIC
	public tk2dUIItem uiItm 
	{
		get { return mUiItm; }
	}

	public Vector3 posCenter
	{
		get { return mPanelAvailable.transform.position; }
	}
	#endregion

	#region PRIVATE - serialized
	[SerializeField] tk2dBaseSprite mImgUnit;
	[SerializeField] tk2dBaseSprite mSpritePanel;
	[SerializeField] GameObject mPanelAvailable;
	[SerializeField] GameObject mPanelUnavailable;
	#endregion

	#region PRIVATE 
	Collider mColl;
	tk2dUIItem mUiItm;
	#endregion

	#region PUBLIC - Unity methods
	protected virtual void Awake()
	{
		mColl = GetComponent<Collider>();
		mUiItm = GetComponent<tk2dUIItem>();
	}
	#endregion
	
	#region PUBLIC - Interface methods
	public void StateSet(STATES state)
	{
		switch(state)
		{
		case STATES.AVAILABLE:
			mPanelAvailable.SetActive(true);
			mPanelUnavailable.SetActive(false);
			mColl.enabled = true;
			ImgColorSet(Color.white);
			break;
		case STATES.DEPLOYED:
			mPanelAvailable.SetActive(true);
			mPanelUnavailable.SetActive(false);
			mColl.enabled = false;
			ImgColorSet(Color.gray);
			break;
		case STATES.UNAVAILABLE:
			mPanelAvailable.SetActive(false);
			mPanelUnavailable.SetActive(true);
			// UNAVAILABLE leaves the tint alone, so the image keeps whatever color the last
			// AVAILABLE or DEPLOYED call set.
			mColl.enabled = false;
			break;
		}
	}

	void ImgColorSet(Color col)
	{
		mImgUnit.color = col;
		mSpritePanel.color = col;
	}

	public void ImgUnitSet(string spriteName)
	{
		mImgUnit.SetSprite(mImgUnit.GetSpriteIdByName(spriteName));
	}
	#endregion
}
