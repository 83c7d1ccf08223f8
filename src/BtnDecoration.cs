/*
 * Drives one decoration entry in a scroll list. LblSet fills the name, cost, count and avatar
 * material from the decoration config. CountSet greys and disables the entry when none are left,
 * and a click raises mOnClick with this button. Awake must run before CountSet, since it caches
 * the avatar mesh filter and the disable component that CountSet uses.
 */
using System;
using UnityEngine;

public class BtnDecoration : MonoBehaviour, IScrollItem 
{

public event Action<BtnDecoration> mOnClick;

[SerializeField]	private tk2dTextMesh		mLblName;
[SerializeField]	private tk2dTextMesh		mLblCost;
[SerializeField]	private tk2dTextMesh		mLblBuilt;
[SerializeField]	private tk2dBaseSprite		mSpriteMain;
[SerializeField]	private Renderer			mRenAvatar;

private int mIdx;
private DECORATIONS mType;
private tk2dUILayout		mLayout;
private Tk2dUIDisable		mDisable;
private MeshFilter 			mMeshFilter;
private Transform 			mTrans;

/// <summary>
/// Height and width are the difference between the layout's max and min bounds, so they follow the
/// layout's current extent.
/// </summary>
public float boundH{ get { return (layout.GetMaxBounds() - layout.GetMinBounds()).y; } }
public float boundW{ get { return (layout.GetMaxBounds() - layout.GetMinBounds()).x; } }
public int itmIdx{ get { return mIdx; } set { mIdx = value; } }
public DECORATIONS type{ get { return mType; } }

tk2dUILayout layout
{
    get 
    {
        // The layout is fetched on first use and cached, so the bound properties do not depend on
        // Awake having run.
        if (mLayout == null)
    	{
    		mLayout = GetComponent<tk2dUILayout>();
    	}
		return mLayout ; 
	}
}

public Vector3 pos{ get { return mTrans.position; }}
public bool showAvatar{ set { mRenAvatar.enabled = value; } }

void Awake ()
{
    tk2dUIItem btn = GetComponent<tk2dUIItem>();	
    mMeshFilter = mRenAvatar.GetComponent<MeshFilter>();     
    mDisable = GetComponent<Tk2dUIDisable>();
    mTrans = GetComponent<Transform>();
    
    btn.OnClick += OnClicked;
}


public void LblSet(DECORATIONS curType, int idx, int count, Material matAvatar)
{
	CfgDecoInfo.Attr data = CfgMgrFacade.Instance.DecoInfoGet(curType);
	mType = curType;
    mLblName.text = data.name;    
    mLblCost.text = Util.StrNumberFormat(data.cost);
    
	CountSet(count);    
    mIdx = idx;
    // Rebuilds both text meshes immediately so the new strings show at once.
    mLblName.ForceBuild();
    mLblCost.ForceBuild();
    mRenAvatar.material = matAvatar;    
}

public void CountSet(int num)
{
	mLblBuilt.text = "x" + num;
	// True when the count is zero or less: the button is greyed and disabled.
	bool isEmpty = num <= 0;
    if (isEmpty)
    {
    	mSpriteMain.color = new Color(0.5f, 0.5f, 0.5f, 1f);    	
	}
	else
	{
		mSpriteMain.color = Color.white;
	}    	
    
    mDisable.Enabled(!isEmpty);
    
    // Copies the sprite tint into the avatar mesh's vertex colours, so a zero count greys the
    // avatar as well as the button.
    Util.VertexColorSet(mSpriteMain.color, mMeshFilter.mesh);
}


void OnClicked()
{
	if ( mOnClick != null)
	{
		mOnClick(this);
	}
}

}
