using UnityEngine;

/// <summary>
/// A unit type's thumbnail with its count ("x3"), or with deployed and destroyed counts, sized for
/// the layout sizers.
/// </summary>
public class UnitAvatarCount : MonoBehaviour, IHasSize {

	[SerializeField] private tk2dSprite         mImgUnit;
	[SerializeField] private tk2dTextMesh       mLblCount;
	[SerializeField] private tk2dTextMesh       mLblDestroyed;
	[SerializeField] private Vector2            mSize = new Vector2(100, 100);

	public Vector2 size{
		get{return mSize;}
		set{mSize = value;}
	}

	public void CountSet(UNITS unit, int count){
		ImgSet(unit);
		mLblCount.text = "x" + count;
		mLblDestroyed.gameObject.SetActive(false);
	}

	public void CountSet(UNITS unit, int deployed, int destroyed){
		ImgSet(unit);
		mLblCount.text = "x" + deployed;
		mLblDestroyed.gameObject.SetActive(true);
		mLblDestroyed.text = "x" + destroyed;
	}

	private void ImgSet(UNITS unit){
		mImgUnit.SetSprite(GlobalDataGame.SpriteAvatarNameGet(unit));
	}
}
