/*
 * Sandbox HUD whose faction toggle switches between a structure drag panel on top and a unit panel
 * below, raising mOnToggleFaction with the toggle state. Start fills the top panel's first three
 * slots with fixed structures.
 */
using System;
using UnityEngine;

public class RtsHudSandbox : MonoBehaviour
{
    #region Event
    public Action<bool> mOnToggleFaction;
    #endregion

    #region Properties
    public STRUCTURES structCurTop { get { return mPanelUnitDeployTop.curSelectedStruct; } }
    public UNITS unitCurBot { get { return mPanelUnitDeployBot.curSelectedUnit; } }
    public tk2dUIItem btnBack { get { return mBtnBack; } }
    #endregion

    #region Serialized Unity Inspector V
    [SerializeField] HUDPanelDeployDragStructure mPanelUnitDeployTop;
    [SerializeField] HUDPanelDeployUnit mPanelUnitDeployBot;

    [SerializeField] tk2dUIToggleButton mToggleFaction;

    [SerializeField] tk2dUIItem mBtnBack;
    #endregion

    #region MonoBehaviour Function
    void Awake()
    {
        mToggleFaction.OnToggle += OnToggleFaction;
    }

    void Start()
    {
        // Called directly so that the panels, and any listener already attached, match the
        // toggle's starting state.
        OnToggleFaction( mToggleFaction );

        STRUCTURES[] structs = { STRUCTURES.GBAD_IGLA, STRUCTURES.GBAD_IHAWK, STRUCTURES.GBAD_SPYDER };
        for( int i = 0; i < structs.Length; ++i ) mPanelUnitDeployTop.SlotTypeSet( structs[ i ], i );
    }
    #endregion

    #region Main
    public bool IsCursorOnPanelUnits()
    {
        bool res = false;

        return res;
    }

    public void DeployPanelBotInit( UNITS[] units )
    {
        mPanelUnitDeployBot.PanelUnitInit( units );
    }

    public void UnitPanelResetTop()
    {
        mPanelUnitDeployTop.ResetSelection();
    }

    void OnToggleFaction( tk2dUIToggleButton curToggle )
    {
        bool isNV = curToggle.IsOn;

        // Listeners are told before the panels switch. When the toggle is on, only the bottom unit
        // panel is shown; when it is off, only the top structure panel is shown.
        if( mOnToggleFaction != null ) mOnToggleFaction( isNV );

        mPanelUnitDeployTop.gameObject.SetActive( !isNV );
        mPanelUnitDeployBot.gameObject.SetActive( isNV );
    }
    #endregion
}
