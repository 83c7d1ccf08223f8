/*
 * Write-only properties that set a player summary's labels, with level and reputation formatted
 * through Util.StrNumberFormat.
 */
using UnityEngine;

public class PanelPlayerInfo : MonoBehaviour 
{
    [SerializeField]
    tk2dTextMesh		            mLblRank;

    [SerializeField]
    tk2dTextMesh		            mLblName;

    [SerializeField]
    tk2dTextMesh		            mLblLevel;

    [SerializeField]
    tk2dTextMesh		            mLblRep;

    public string rank { set { mLblRank.text = value; } }

    /// <summary>
    /// This hides the inherited name; assigning it changes only the label text, not the object's
    /// name.
    /// </summary>
    public string name { set { mLblName.text = value; } }

    public int level { set { mLblLevel.text = Util.StrNumberFormat(value); } }

    public int reputation { set { mLblRep.text = Util.StrNumberFormat(value); } }

    public bool showRank
    {
        set
        {
            mLblRank.gameObject.SetActive(value);
        }
    }
}
