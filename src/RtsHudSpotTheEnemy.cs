/*
 * Mission HUD that adds a score label and shows pooled floating text labels at a given position
 * and colour.
 */
using UnityEngine;

public class RtsHudSpotTheEnemy : RtsHudMissionBase 
{
    #region Serialized Unity Inspector V
    [SerializeField] PoolLblFloating mPoolLblFloating;
    [SerializeField] tk2dTextMesh mLblScore;
    #endregion

    #region Main
    public void LblScoreSet( int score )
    {
        mLblScore.text = score.ToString();
    }

    public void LblFloatingShow( string lbl, Vector2 pos, Color col )
    {
        mPoolLblFloating.Show( lbl, pos, 50, col, false );
    }
    #endregion
}
