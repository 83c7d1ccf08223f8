/*
 * Keeps a pool of fading labels in front of the tk2d camera, plus a single system message label.
 * The lazily created singleton survives scene loads and moves itself in front of the camera again
 * after each load. Show reuses the pool slot after the newest one in ring order. It pushes every
 * older slot one label height higher, so messages stack upward and the oldest one gets
 * overwritten.
 */
using UnityEngine;

public class Notifier : MonoBehaviour 
{
    [SerializeField]
    LblFade             mLblPrefab;

	[SerializeField]
	tk2dTextMesh		mLblSystemMsg;

    [SerializeField]
    tk2dCameraAnchor    mCamAnchor;
    
    [SerializeField]
    AnimationCurve      mCurve;

    [SerializeField]
    float               mLblH = 0.1f;

    [SerializeField]
    int                 mMaxLbl = 5;

    [SerializeField]
    float               mFadeDuration = 2;

    static Notifier     mInstance;

    //internal implementation
    LblFade[]           mLblPool;
    /// <summary>
    /// Ring index of the pool slot the next Show will use. It wraps within 0 to mMaxLbl - 1.
    /// </summary>
    int                 mCurLblIdx;
    Material            mMatClone;

	/// <summary>
	/// On first access, the singleton is built from the Resources prefab and marked
	/// DontDestroyOnLoad.
	/// </summary>
	public static Notifier Instance
	{
		get
		{
			if (mInstance == null)
			{
                GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("Game/Prefabs/Misc/Notifier"));
                go.name         = "Notifier";
                DontDestroyOnLoad(go);
				mInstance       = go.GetComponent<Notifier>();
			}
			return mInstance;
		}
	}

    /// <summary>
    /// Creates mMaxLbl labels, stacked at i * mLblH above the prefab's local position, and leaves
    /// them inactive.
    /// </summary>
    void Awake()
    {
        mLblPool                            = new LblFade[mMaxLbl];
        float offset             = 0;
        for (int i = 0; i < mMaxLbl; i++ )
        {
            LblFade l                           = Instantiate<LblFade>(mLblPrefab);
            l.gameObject.SetActive(true);
            offset                              += mLblH;
            Vector3 pos                         = l.transform.localPosition;
            pos.y                               += i * mLblH;
			l.transform.parent					= this.transform;
            l.transform.localPosition           = pos;
            l.name                              = "Lbl_" + i;

            mLblPool[i]                         = l;
            l.gameObject.SetActive(false);

            Renderer r                          = l.GetComponent<Renderer>();
            // Only the first renderer's material instance is taken and tinted white. Every pooled
            // label is then given that same material.
            if (mMatClone == null)
            {
                mMatClone                           = r.material;
                mMatClone.SetColor("_GlobalTint", Color.white);
            }
            r.material                          = mMatClone;
        }

        mCamAnchor.AnchorOffsetPixels         = new Vector2(-10, -5);

        SetupForwardPos();
    }

    /// <summary>
    /// The tk2d camera may be a different object after a scene load, so the anchor and depth are
    /// set up again.
    /// </summary>
    void OnLevelWasLoaded(int lvl)
    {
        SetupForwardPos();
    }

	/// <summary>
	/// A null or empty message hides the system label instead of showing blank text.
	/// </summary>
	public void SystemMsgShow (string msg)
	{
        if (string.IsNullOrEmpty(msg))
        {
            mLblSystemMsg.gameObject.SetActive(false);
        }
        else
        {
		    mLblSystemMsg.gameObject.SetActive(true);
		    mLblSystemMsg.text					= msg;
        }
	}

	public void SystemMsgHide ()
	{
		mLblSystemMsg.gameObject.SetActive(false);
	}

    public void Show(string msg, Color color)
    {
        // Snaps the reused label to the base height before it animates.
        LblFade lbl                             = mLblPool[mCurLblIdx];

        float y                    = 0.3212721f; 
        lbl.transform.localPosition             = new Vector3(0, y ,0);

        lbl.Show(msg, mCurve, mFadeDuration, color, 0.3212721f);

		// Walks the pool backward from the new slot and gives each label a target one mLblH higher
		// than the one before it. With mMaxLbl 5 and mCurLblIdx 2, slot 2 gets y, slot 1 gets y +
		// 0.1, slot 0 gets y + 0.2, and Repeat(-1, 5) = 4 makes slot 4 get y + 0.3 and slot 3 get
		// y + 0.4.
		for (int i = 0; i < mMaxLbl; i++)
		{
			int idx							= (int)Mathf.Repeat(mCurLblIdx - i, mMaxLbl);
			float moveUpAmt					= i * mLblH;
			LblFade l						= mLblPool[idx];
			l.MoveUp(y + moveUpAmt);
		}
        mCurLblIdx                              = (int)Mathf.Repeat(mCurLblIdx + 1, mMaxLbl);
    }

    /// <summary>
    /// Points the anchor at the tk2d camera and places this object 0.01 in front of the camera on
    /// z.
    /// </summary>
    void SetupForwardPos()
    {
        tk2dCamera cam                          = tk2dCamera.Instance;
        mCamAnchor.AnchorCamera                 = cam.GetComponent<Camera>();
        Vector3 pos                             = cam.transform.position;
        pos.z                                   += 0.01f;
        transform.position                      = pos;
    }
}
