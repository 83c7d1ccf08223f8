/*
 * Scout HUD that relays RETURN and ATTACK clicks as BTN values, fills the player info panel, and
 * can show the rewards view or hide the attack button.
 */
using System;
using UnityEngine;

public class RtsHudScout : MonoBehaviour
{
    #region Enums
    public enum BTN
    {
        RETURN,
        ATTACK
    }
    #endregion

    #region Events
    public event Action<BTN> mOnBtnClick;
    #endregion

    #region Properties
    public HUDRewards hudReward { get { return mHudReward; } }

    public bool rewardShow { set { mHudReward.gameObject.SetActive(value); } }
    public bool btnAtkShow { set { mBtns[(int)BTN.ATTACK].gameObject.SetActive(value); } }
    #endregion

    #region Serialized Unity Inspector V
    [EnumArrayMap( typeof( BTN ) )] 
    [SerializeField] tk2dUIItem[] mBtns;

    [SerializeField] private HUDPlayerInfo mPlayerInfo;
    [SerializeField] HUDRewards mHudReward;
    #endregion

    #region MonoBehaviour Function
    void Awake()
    {
        for( int i = 0; i < mBtns.Length; ++i )
        {
            mBtns[ i ].OnClickUIItem += OnBtnClick;
        }
    }
    #endregion

    #region Main
    public void PlayerInfoInit( string name, int lvl, int rp )
    {
        // Only name, level and rp come from the caller; -1 is passed for the two remaining values.
        mPlayerInfo.Init( name, lvl, rp, -1, -1 );
    }

    void OnBtnClick( tk2dUIItem btn )
    {
        // The array position is the BTN value, so mBtns must stay in enum order; an item not in
        // the array raises nothing.
        for( int i = 0; i < mBtns.Length; ++i )
        {
            if( mBtns[ i ] == btn )
            {
                if( mOnBtnClick != null ) mOnBtnClick( (BTN)i );
                break;
            }
        }
    }
    #endregion
}
