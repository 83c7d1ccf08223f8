/*
 * Displays one matchmaking opponent row: name, level, medals, the rewards for winning and the
 * attack cost. On wake, every renderer under the row, including inactive ones, gets the serialized
 * material. Each label assignment raises mOnLblUpdate. The Scout and Attack buttons report the
 * row's itmIdx through separate events.
 */
using UnityEngine;

public class PanelMatchMakeEntry : MonoBehaviour, IScrollItem 
{
    enum LBL
    {
        NAME,
        LVL,
        MEDAL,
        R_MEDAL,
        R_VP,
        R_XP,
        BTN_ATK_VP
    }

    /// <summary>
    /// The array is indexed by casting LBL, so its slots must follow the enum order.
    /// </summary>
    [SerializeField]
    [EnumArrayMap(typeof(LBL))]
    tk2dTextMesh[] mLbls;

    [SerializeField]
    tk2dUIItem mBtnScout;

    [SerializeField]
    tk2dUIItem mBtnAtk;

    [SerializeField]
    Material mMatTrans;

    int mIdx;

    Transform mTrans;

    public event System.Action<int> mOnBtnClickScout, mOnBtnClickAtk;
    public event System.Action<tk2dTextMesh> mOnLblUpdate;

    public int itmIdx
    {
        get { return mIdx; }
        set { mIdx = value; }
    }

    public float boundH
    {
        get
        {
            tk2dUILayout collider       = GetComponent<tk2dUILayout>();
            return (collider.GetMaxBounds() - collider.GetMinBounds()).y;
        }
    }

    public float boundW
    {
        get
        {
            tk2dUILayout collider       = GetComponent<tk2dUILayout>();
            return (collider.GetMaxBounds() - collider.GetMinBounds()).x;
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
        mTrans                            = GetComponent<Transform>();
        mBtnAtk.OnClick                   += OnClickedAtk;
        mBtnScout.OnClick                 += OnClickedScout;

        // Runs once in Awake, so renderers added to the row later keep their own material.
        MaterialTransAssign(gameObject);
    }

    private void MaterialTransAssign(GameObject obj)
    {
        Renderer[] rends = obj.GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < rends.Length; i++)
        {
            // sharedMaterial puts the same asset on every renderer without creating per-renderer
            // copies.
            rends[i].sharedMaterial = mMatTrans;
        }
    }

    public void EntrySet(string name, int lvl, 
                         int medal, int rewardMedal, int rewardVp, int rewardXp, 
                         int atkCost)
    {
        LblSet(LBL.NAME, name);
        LblSet(LBL.LVL, Util.StrNumberFormat(lvl));
        LblSet(LBL.MEDAL, Util.StrNumberFormat(medal));

        LblSet(LBL.R_MEDAL, Util.StrNumberFormat(rewardMedal));
        LblSet(LBL.R_VP, Util.StrNumberFormat(rewardVp));
        LblSet(LBL.R_XP, Util.StrNumberFormat(rewardXp));

        LblSet(LBL.BTN_ATK_VP, Util.StrNumberFormat(atkCost));
    }

    /// <summary>
    /// Updates only the attack button's cost label and leaves the rest of the row unchanged.
    /// </summary>
    public void LblAtkCostSet(int cost)
    {
        LblSet(LBL.BTN_ATK_VP, Util.StrNumberFormat(cost));
    }

    /// <summary>
    /// Every label change goes through here, so the listener sees each update, including a cost
    /// change.
    /// </summary>
    void LblSet (LBL id, string txt)
    {
        tk2dTextMesh lbl                    = mLbls[(int)id];
        lbl.text                            = txt;
        if (mOnLblUpdate != null)
        {
            mOnLblUpdate(lbl);
        }
    }

    void OnClickedScout()
    {
        if (mOnBtnClickScout != null)
        {
            mOnBtnClickScout(mIdx);
        }
    }

    void OnClickedAtk()
    {
        if (mOnBtnClickAtk != null)
        {
            mOnBtnClickAtk(mIdx);
        }
    }
}
