/*
 * Fills one scroll-list row describing a defense event. It sets the win or loss wording and color,
 * the opponent, the value changes and the time. It also creates an avatar frame for each of the
 * first three unit types that was deployed or destroyed, and lays those frames out through a
 * LayoutSizerDynamic. The Scout and Revenge buttons report the row's itmIdx through events, so the
 * listener can tell which row was clicked.
 */
using UnityEngine;
using System.Collections.Generic;


public class PanelDefenseEntry : MonoBehaviour, IScrollItem
{
    enum LBL
    {
        RESULT,
        TIME,
        VP,
        RP,
        REWARD,
        OPP_NAME,
        OPP_LVL,
    }

    /// <summary>
    /// The array is indexed by casting LBL, so its slots must follow the enum order.
    /// </summary>
    [SerializeField]
    [EnumArrayMap(typeof(LBL))]
    tk2dTextMesh[] mLbls;

    [SerializeField]
    tk2dSlicedSprite mBg;

    [SerializeField]
    tk2dUIItem mBtnScout;

    [SerializeField]
    tk2dUIItem mBtnRevenge;

    [Header("UNIT DEPLOY")]
    [SerializeField]
    UnitAvatarCount mAvatarPanelPrefab;

    [SerializeField]
    LayoutSizerDynamic mLayoutSizerUnits;

    int mIdx;

    Transform mTrans;

    public event System.Action<int> mOnScout;
    public event System.Action<int> mOnRevenge;

    public int itmIdx
    {
        get { return mIdx; }
        set { mIdx = value; }
    }

    /// <summary>
    /// Height is read from the tk2dUILayout bounds on every access rather than being cached.
    /// </summary>
    public float boundH
    {
        get
        {
            tk2dUILayout colliderItem   = GetComponent<tk2dUILayout>();
            return (colliderItem.GetMaxBounds() - colliderItem.GetMinBounds()).y;
        }
    }

    public float boundW
    {
        get
        {
            tk2dUILayout colliderItem   = GetComponent<tk2dUILayout>();
            return (colliderItem.GetMaxBounds() - colliderItem.GetMinBounds()).x;
        }
    }    

    public string timeElapsed
    {
        set
        {
            LblSet(LBL.TIME, value);
        }
    }

    public bool revengeEnable
    {
        set
        {
            // Sets the button component's enabled flag; the button object itself stays active.
            mBtnRevenge.enabled     = value;
        }
    }

    public Vector3 pos
    {
        get
        {
            return mTrans.position;
        }
    }

    void Awake()
    {
        mTrans                      = GetComponent<Transform>();
        mBtnScout.OnClick           += OnScout;
        mBtnRevenge.OnClick         += OnRevenge;
    }

    public void EntrySet (string oppName, int oppLvl, bool isWin, 
                          int vp, int rp, 
                          int[] deployed, int[] destroyed, 
                          string lblTime, bool revenge)
    {
        string lblResult            = isWin ? "We defended our base against" 
                                   : "Our base was raided by";
        LblSet(LBL.RESULT, lblResult);
        // Winning colors the result text dark green and losing colors it red.
        mLbls[(int)LBL.RESULT].color   = isWin ? new Color(0, 0.5f, 0, 1) : Color.red;
        LblSet(LBL.OPP_LVL, oppLvl);
        LblSet(LBL.OPP_NAME, oppName);

        if (isWin)
        {
            LblSet(LBL.REWARD, "You gained:");
        }
        else
        {
            LblSet(LBL.REWARD, "You lost:");
        }

        // The sign of vp and rp is dropped. The REWARD line "You gained:" or "You lost:" carries
        // the direction instead.
        LblSet(LBL.VP, Mathf.Abs(vp));
        LblSet(LBL.RP, Mathf.Abs(rp));

        List<UnitAvatarCount> counts    = new List<UnitAvatarCount>();
        // Only unit ids 0 to 2 are shown, so deployed and destroyed must each hold at least three
        // entries. Units with both counts at zero get no frame. If every unit is zero, AssignPos
        // gets an empty array and places nothing.
        for (int i = 0; i < 3; i++)
        {
            if (deployed[i] == 0 && destroyed[i] == 0)
                continue;

            UNITS id                    = (UNITS)i;
            UnitAvatarCount frame       = GameObject.Instantiate(mAvatarPanelPrefab);
            frame.gameObject.SetActive(true);
            frame.CountSet(id, deployed[i], destroyed[i]);
            counts.Add(frame);
        }

        // AssignPos parents the new frames to the layout object and activates them. The width it
        // returns is not used here.
        mLayoutSizerUnits.AssignPos<UnitAvatarCount>(counts.ToArray());

        LblSet(LBL.TIME, lblTime);

        revengeEnable   = revenge;
    }

    /// <summary>
    /// ForceBuild rebuilds the text mesh right away, so its bounds match the new text within the
    /// same frame.
    /// </summary>
    void LblSet(LBL id, string txt)
    {
        mLbls[(int)id].text          = txt;
        mLbls[(int)id].ForceBuild();
    }

    void LblSet(LBL id, int val)
    {
        mLbls[(int)id].text         = Util.StrNumberFormat(val);
        mLbls[(int)id].ForceBuild();
    }

    void OnRevenge ()
    {
        if (mOnRevenge != null)
        {
            mOnRevenge.Invoke(mIdx);
        }
    }
    
    void OnScout ()
    {
        if (mOnScout != null)
        {
            mOnScout.Invoke(mIdx);
        }
    }
}
