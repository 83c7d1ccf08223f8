/*
 * Base for the rule component paired with a WndEquip. InitAwake, called from the window's
 * pre-awake step, installs OnBtnEquip as the window's equip check and subscribes to refund and
 * slot-select clicks, then runs the subclass's OnAwake. InitStart runs OnStart and then hides the
 * detail page on every window open. Refunds credit back the cost that the subclass reports.
 */
using UnityEngine;

public abstract class WndEquipExt : MonoBehaviour
{
    protected WndEquip mWnd;

    public WndEquip wnd
    {
        get 
        {
            if(mWnd == null)
                mWnd = GetComponent<WndEquip>();

            return mWnd;
        }
    }

    public void InitAwake()
    {
        mWnd = GetComponent<WndEquip>();

        mWnd.OnEquipEval = OnBtnEquip;
        mWnd.mOnRefund += OnBtnRefund;
        mWnd.mOnSlotSelectClick += OnSlotSelectClick;

        OnAwake();
    }

    public void InitStart()
    {
        OnStart();
        mWnd.mOnWndOpen += OnWndOpen;
    }

    protected virtual void OnWndOpen()
    {
        mWnd.mPageDetail.SetActive(false);
    }

    protected abstract void OnAwake();
    protected abstract void OnStart();
    protected abstract bool OnBtnEquip(int slotIdx, int equipIdx);
    protected abstract void OnSlotSelectClick(int slotIdx);
    protected abstract int OnRefund(int slotIdx, int equipIdx);
	public abstract void OnUpgradeProgress(CfgUpgradeInfo.VOC voc, int lvl);


    /// <summary>
    /// Charges only the cost difference. Going from 30 to 50 spends 20 and returns false if that
    /// can't be paid; going from 50 to 30 credits 20.
    /// </summary>
    protected bool VpSpendEval(int costPrev, int costNew)
    {
        GlobalDataGame globalDataGame = GlobalDataGame.Instance;

        var delta = costNew - costPrev;
        if(delta >= 0)
		{
            if(!globalDataGame.MyVptSpend(delta, apply: true))
                return false;
        }
        else
        {
            globalDataGame.MyVptUpdate(-delta);
        }

        return true;
    }

    void OnBtnRefund(int slotIdx, int equipIdx)
    {
        int cost = OnRefund(slotIdx, equipIdx);
        GlobalDataGame.Instance.MyVptUpdate(cost);
    }
}
