/*
 * Runs a single tooltip window that survives scene loads and is created from a Resources prefab on
 * first use. Show sets the text, resizes the background to fit it, places the window at the given
 * position just in front of the tk2d camera, and starts its open transition. Tooltips chosen by
 * enum look up their text in mContents.
 */
using UnityEngine;

public class ToolTipGlobal : MonoBehaviour 
{
    public enum TOOLTIP
    {
        VP,
        XP,
        RP,
        PLAYER_LVL,
        PLAYER_RANK,
        BUILDING_HP
    }

    /// <summary>
    /// Indexed by casting TOOLTIP, so the entries must follow the enum order and cover all of it.
    /// </summary>
    [Multiline]
    [SerializeField]
    string[] mContents;

	private PanelPlacementScreen	mPanelPlacement;
	private tk2dSlicedSprite        mBg;
	private WndTransition           mWndTransition;
	private tk2dTextMesh	        mLblContent;
	private WndTooltip              mWndToolTip;

	private static ToolTipGlobal	mInstance;
	public static ToolTipGlobal Instance
	{
		get
		{
			if (mInstance == null)
			{
				GameObject go				= (GameObject)GameObject.Instantiate(Resources.Load("Game/Prefabs/Misc/ToolTipGlobal"));
				go.name						= "ToolTips";
				DontDestroyOnLoad(go);
				mInstance					= go.GetComponent<ToolTipGlobal>();
			}
			return mInstance;
		}
	}

    void Awake ()
    {
        mBg                                 = GetComponentInChildren<tk2dSlicedSprite>();
		mPanelPlacement						= GetComponentInChildren<PanelPlacementScreen>();
		mWndTransition						= GetComponentInChildren<WndTransition>();
		mLblContent							= GetComponentInChildren<tk2dTextMesh>();
        mWndToolTip                         = GetComponentInChildren<WndTooltip>();
        SetupForwardPos();
    }

    /// <summary>
    /// Converts between world height and sprite dimensions through the texel size. For example,
    /// texelSize.y 0.01 and dimensions.y 50 read as 0.5. Setting 0.5 writes back 50.
    /// </summary>
    public float heightWorldUnits
    {
        get
        {
            return mBg.CurrentSprite.texelSize.y * mBg.dimensions.y;
        }
        set
        {
            Vector2 dim             = mBg.dimensions;
            dim.y                   = value / mBg.CurrentSprite.texelSize.y;
            mBg.dimensions          = dim;
        }
    }

    /// <summary>
    /// Empty content has nothing to animate away, so the window is deactivated at once; otherwise
    /// WndTooltip runs its dismiss.
    /// </summary>
    public void Dismiss()
    {
        if (string.IsNullOrEmpty(mLblContent.text))
        {
            gameObject.SetActive(false);
            return;
        }

        mWndToolTip.Dismiss();
    }

	public void Show (TOOLTIP content, Vector3 pos)
	{
		Show(mContents[(int)content], pos);
	}

	public void Show (string	content, Vector3 pos)
	{
		// Depth is reset on every Show because the camera may have changed since the last one.
		SetupForwardPos();
		
		gameObject.SetActive(true);
		ContentSet(content);

		mPanelPlacement.position					= pos;
		if (gameObject.activeSelf)
		{
			mWndTransition.StartTransition(true);
		}
		else
		{
			gameObject.SetActive(true);
		}
	}

    void ContentSet (string content)
	{
		mLblContent.text						= content;
        
        // The height is the text height plus twice the label's drop below center plus 0.02. A
        // label at local y -0.05 with text 0.3 tall gives 0.3 + 0.05 + 0.07 = 0.42.
        float objectHeight                      = mLblContent.GetEstimatedMeshBoundsForString(content).size.y;
        float textExtendFromCenter              = -mLblContent.transform.localPosition.y;
        float bottomSpace                       = textExtendFromCenter + 0.02f;
        float heightResize                      = objectHeight + (textExtendFromCenter + bottomSpace);

        heightWorldUnits                        = heightResize;
	}

    /// <summary>
    /// Keeps x and y and places the window 0.05 from the tk2d camera on z.
    /// </summary>
    void SetupForwardPos()
    {
        Vector3 pos                             = transform.position;
        pos.z                                   = tk2dCamera.Instance.transform.position.z + 0.05f;
        transform.position                      = pos;
    }
}
