/*
 * Displays one leaderboard row with rank, rank acronym plus name, level and reputation. It raises
 * mOnLblUpdate after each of those labels is set so a listener can adjust them. The Visit button
 * passes along the PlayerInfo stored by InfoSet. Row bounds come from the required tk2dUILayout,
 * and the row ignores any item index it is given.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dUILayout))]
public class PanelLeaderboardInfo : MonoBehaviour, IScrollItem
{
    [SerializeField]
    tk2dTextMesh            mLblRank;

    [SerializeField]
    tk2dTextMesh            mLblName;

    [SerializeField]
    tk2dTextMesh            mLblLvl;

    [SerializeField]
    tk2dTextMesh            mLblRep;

    [SerializeField]
    tk2dUIItem              mBtnVisit;

    [SerializeField]
    tk2dSprite              mBg;

    [SerializeField]
    Renderer                mImgPlayer;

    PlayerInfo              mPlayerInfo;

    Transform mTrans;

    public string playerName
    {
        set
        {
            mLblName.text       = value;
        }
    }

    public bool showRow
    {
        get
        {
            return mBg.gameObject.activeSelf;
        }
        set
        {
            mBg.gameObject.SetActive(value);
        }
    }

    public bool btnVisitShow
    {
        set
        {
            mBtnVisit.gameObject.SetActive(value);
        }
    }

    public Color bgRowColor
    {
        set
        {
            mBg.color           = value;
        }
    }

    /// <summary>
    /// A null texture is ignored, so an image set earlier stays visible.
    /// </summary>
    public Texture2D imgPlayer
    {
        set
        {
            if (value != null)
            {
                mImgPlayer.GetComponent<Renderer>().material.SetTexture("_MainTex", value);
                mImgPlayer.gameObject.SetActive(true);
            }
        }
    }

    public event System.Action<PlayerInfo> mOnBtnVisit;
    public event System.Action<tk2dTextMesh> mOnLblUpdate;

    /// <summary>
    /// Always reads 0 and discards writes, so every row reports the same index.
    /// </summary>
    public int itmIdx
    {
        get { return 0; }
        set { }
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
        mBtnVisit.OnClick           += OnBtnVisit;
    }

    public void InfoSet(int rank, PlayerInfo info)
    {
        mPlayerInfo                     = info;

        // The rank acronym comes from info.level, while the level label is derived from
        // info.expCur through LevelGet.
        PlayerInfo.RankAttr rankAttr    = PlayerInfo.RankAttrGet(mPlayerInfo.level);
        mLblRank.text                   = rank.ToString();
        mLblLvl.text                    = PlayerInfo.LevelGet(info.expCur).ToString();
        mLblName.text                   = rankAttr.mAcronym + " " + info.name;
        mLblRep.text                    = Util.StrNumberFormat(info.rep);

        LblUpdate(mLblRank);
        LblUpdate(mLblLvl);
        LblUpdate(mLblName);
        LblUpdate(mLblRep);
    }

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

    void LblUpdate(tk2dTextMesh lbl)
    {
        if (mOnLblUpdate != null)
        {
            mOnLblUpdate(lbl);
        }
    }

    /// <summary>
    /// Passes null if InfoSet has not been called yet.
    /// </summary>
    void OnBtnVisit()
    {
        if (mOnBtnVisit != null)
        {
            mOnBtnVisit(mPlayerInfo);
        }
    }
}
