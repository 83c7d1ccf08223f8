/*
 * Front end of the defence-setup HUD. Deploy-slot calls are forwarded to the structure drag panel,
 * and slot state changes are then announced through events, so listeners see the panel already
 * updated. Every button reports clicks through one handler, which turns the clicked item into a
 * BTN by its array position. The three value labels are animated NumberAnimators indexed by
 * LBL_VALS.
 */
using System;
using UnityEngine;

public class RtsHudDefenceSetup : MonoBehaviour
{
    #region Events
    public event Action<int> mOnSlotDeployedStruct;
    public event Action<int> mOnSlotAvailableStruct;
    public event Action<int> mOnSlotDeployedDeco;
    public event Action<int> mOnSlotAvailableDeco;
    public event Action<BTN> mOnBtnClick;
    #endregion

    #region Enum
    public enum BTN
    {
        MISSION,
        LEADERBOARD,
        DEFENSE_LOG,
        BONUS,
        SETTINGS,
        
        SAND_BOX,

        MATCH_MAKE,
        RESET_STRUCTURE,

        DECO
    }

    public enum LBL_VALS
    {
        MEDAL,
        VP,
        EXP
    }
    #endregion

    #region Serialized Unity Inspector V
    [SerializeField] private HUDPanelDeployDragStructure mPanelUnitDeployStruct;

    [EnumArrayMap( typeof( BTN ) )]
    [SerializeField] private tk2dUIItem[] mBtns;

    [SerializeField] private HUDPlayerInfo mHudPlayerInfo;

    [SerializeField][EnumArrayMap( typeof( LBL_VALS ) )] private NumberAnimator[] mLblValues;
    [SerializeField] private Tk2dUILblFloat mLblFloatVpCollect;
    #endregion

    #region Properties
    /// <summary>
    /// These read straight from the drag panel, so they reflect its selection at the moment of the
    /// call.
    /// </summary>
    public STRUCTURES structSelected { get { return mPanelUnitDeployStruct.curSelectedStruct; } }
    public int selectedDeploySlotCur { get { return mPanelUnitDeployStruct.curSelectedSlotIdx; } }
    public Tk2dUILblFloat lblVpCollect { get { return mLblFloatVpCollect; } }
    #endregion

    #region MonoBehaviour Function
    void Awake()
    {
        // Every button is hooked here and the sandbox button is hidden; mBtns must hold an entry
        // for SAND_BOX or the index throws.
        for( int i = 0; i < mBtns.Length; ++i )
        {
            mBtns[ i ].OnClickUIItem += OnBtnClick;
        }
        mBtns[ (int)BTN.SAND_BOX ].gameObject.SetActive( false );
    }
    #endregion

    #region Main
    public void DeployPanelStructInit( STRUCTURES[] structs )
    {
        mPanelUnitDeployStruct.SlotTypeInit( structs );
    }

    public void DeployPanelStructSet( STRUCTURES structType, int slotIdx )
    {
        mPanelUnitDeployStruct.SlotTypeSet( structType, slotIdx );
    }

    public void DeployPanelStructSetDeployed( int slotIdx )
    {
        mPanelUnitDeployStruct.SlotSetDeployed( slotIdx );
        // Raised after the panel changes, so handlers read the new slot state.
        if( mOnSlotDeployedStruct != null ) mOnSlotDeployedStruct( slotIdx );
    }

    public void DeployPanelStructSetAvailable( int slotIdx )
    {
        mPanelUnitDeployStruct.SlotSetAvailable( slotIdx );
        if( mOnSlotAvailableStruct != null ) mOnSlotAvailableStruct( slotIdx );
    }

    public void DeployPanelReset()
    {
        mPanelUnitDeployStruct.ResetSelection();
    }

    public bool DeployPanelWithinBounds( Vector3 uiPos )
    {
        return mPanelUnitDeployStruct.IsWithinBounds( uiPos );
    }

    /// <summary>
    /// A linear search over mBtns in which the position doubles as the BTN value, so mBtns must
    /// stay in BTN order; for example, the item at index 6 reports MATCH_MAKE. An item not in the
    /// array raises nothing.
    /// </summary>
    void OnBtnClick( tk2dUIItem btn )
    {
        for( int i = 0; i < mBtns.Length; ++i )
        {
            if( mBtns[ i ] == btn )
            {
                if( mOnBtnClick != null ) mOnBtnClick( (BTN)i );
                break;
            }
        }
    }

    public void PlayerInfoInit( string name, int lvl, int rp, int vp, int xp )
    {
        mHudPlayerInfo.Init( name, lvl, rp, vp, xp );

        // The rp value drives the MEDAL label.
        LblSet( LBL_VALS.MEDAL, rp );
        LblSet( LBL_VALS.VP, vp );
        LblSet( LBL_VALS.EXP, xp );
    }

    public void PlayerInfoRankUpdate( string name, int lvl )
    {
        mHudPlayerInfo.NameRankSet( name, lvl );
    }

    public void LblXpSet( int val )
    {
        LblSet( LBL_VALS.EXP, val );
    }

    public void LblVpSet( int val )
    {
        LblSet( LBL_VALS.VP, val );
    }

    public void LblRpSet( int val )
    {
        LblSet( LBL_VALS.MEDAL, val );
    }

    public void LblSet( LBL_VALS id, int val )
    {
        // The enum's ordinal picks the animator; for example, VP selects mLblValues[1].
        mLblValues[ (int)id ].ValueSet( val, 0.5F, string.Empty );
    }
    #endregion
}
