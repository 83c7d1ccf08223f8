/*
 * Base HUD for timed missions. It exposes the end button and drives the countdown label and its
 * heading, which are shown or hidden together.
 */
using UnityEngine;

public class RtsHudMissionBase : MonoBehaviour
{
    #region Properties
    public tk2dUIItem btnEnd { get { return mBtnEnd; } }
    #endregion

    #region Serialized Unity Inspector V
    [SerializeField] private tk2dUIItem mBtnEnd;

    [SerializeField] private tk2dTextMesh mLblTimerCountdown;
    [SerializeField] private tk2dTextMesh mLblTimeHeading;
    #endregion

    #region MonoBehaviour Function
    void Start()
    {
        // The timer labels stay hidden until a caller enables them with LblTimeShow(true).
        LblTimeShow( false );
    }
    #endregion

    #region Main
    public void LblTimeShow( bool show )
    {
        mLblTimerCountdown.gameObject.SetActive( show );
        mLblTimeHeading.gameObject.SetActive( show );
    }

    public void LblTimeSet( string time )
    {
        mLblTimerCountdown.text = time;
    }
    #endregion
}
