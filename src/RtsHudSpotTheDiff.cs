/*
 * Gameplay HUD for the spot-the-difference mode. It exposes the next button and two debug toggles
 * as events that pass subscriptions straight to the UI widgets, and provides setters for the
 * score, item name and found labels. Floating labels are given in screen coordinates and converted
 * to world space through the UI camera before the pool shows them.
 */
using UnityEngine;

/// <summary>
/// Game play hud.
/// </summary>
public class RtsHudSpotTheDiff : RtsHudMissionBase {
    public event System.Action OnBtnNxt{
        add{
            // Remove-then-add prevents a double subscription; the toggle events below add
            // directly.
            mBtnNxt.OnClick -=value; mBtnNxt.OnClick +=value;
        }
        remove{
            mBtnNxt.OnClick -=value;
        }
    }

    public event System.Action<tk2dUIToggleButton> OnTogglePivot {
        add { mTogglePivot.OnToggle += value; }
        remove { mTogglePivot.OnToggle -= value; }
    }

    public event System.Action<tk2dUIToggleButton> OnToggleMdl {
        add { mToggleMdl.OnToggle += value; }
        remove { mToggleMdl.OnToggle -= value; }
    }

    public bool btnNxtShow { set { mBtnNxt.gameObject.SetActive(value); } }

    [SerializeField] tk2dUIItem mBtnNxt;
    [SerializeField] private PoolLblFloating mPoolLblFloating;
	[SerializeField] private tk2dTextMesh mLblScore;
	[SerializeField] private tk2dTextMesh mLblFound;
    [SerializeField] private tk2dTextMesh mLblFoundHeading;
    [SerializeField] private LblMsg mLblItmName;
	[SerializeField] private Camera mCamUI;
	
	[HeaderAttribute("DEBUG")]
	[SerializeField] private tk2dTextMesh mLblFps;
    [SerializeField] tk2dUIToggleButton mTogglePivot;
    [SerializeField] tk2dUIToggleButton mToggleMdl;
   
    private void Awake(){
		// The FPS label starts hidden.
		mLblFps.gameObject.SetActive(false);
    }

    public void LblItmNameSet(string itmName){
        mLblItmName.ContentSet(itmName, 0.3f);
    }

    public void LblScoreSet(int score){
        mLblScore.text = string.Format("Score: {0}", score.ToString());
    }

	public void LblFloatingShow(string lbl, Vector2 scrnPos, Color col){
        Vector3 wPos = mCamUI.ScreenToWorldPoint(scrnPos);
		mPoolLblFloating.Show(lbl, wPos, 50, col, false);                
	}
	
	public void LblFoundSet(string lbl){
        // The heading appears the first time a found label is set and stays visible.
        if(!mLblFoundHeading.gameObject.activeSelf){
            mLblFoundHeading.gameObject.SetActive(true);
        }
        mLblFound.text = lbl;		
	}
}
