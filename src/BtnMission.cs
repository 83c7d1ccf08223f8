/*
 * Sets up one mission entry in a scroll list. MissionLblSet shows a one-based mission number,
 * stores the title and applies the lock state. The locked setter shows either the title or a
 * placeholder and switches the disable component to match. Bounds are read from the attached
 * layout on every call.
 */
using UnityEngine;

public class BtnMission: MonoBehaviour, IScrollItem
{

[SerializeField]	private tk2dTextMesh		mLblMission;
[SerializeField]	private tk2dTextMesh		mLblTitle;
    
private string 					mTitle;
private int 					mIdx;
private tk2dUIToggleButton 		mToggle;
private Tk2dUIDisable			mDisable; 
private Transform 				mTrans; 

public void MissionLblSet(int idx, string title, bool isLocked)
{
    // The index is zero-based, so idx 0 shows "Mission 1".
    string missionStr = "Mission " + (idx + 1);
    mLblMission.text = missionStr ;
    mTitle = title;
    // mTitle must be stored before this assignment, because the locked setter reads it.
    locked = isLocked;    
    mIdx = idx;
    mLblMission.ForceBuild();
}

public bool locked
{
	set 
	{
		string titleStr = mTitle;
   		if (value == true)
   		{
   			titleStr = "-Coming soon-";
   		}
   		
   		if (mDisable == null)
   		{
   			mDisable = GetComponent<Tk2dUIDisable>();
   		}
   		mDisable.Enabled(!value);
    	mLblTitle.text = titleStr ;
    	mLblTitle.ForceBuild();
	}
}

public int itmIdx{ get { return mIdx; } set { mIdx = value; } }

public float boundH
{ 
	get 
	{ 	
		tk2dUILayout layout = GetComponent<tk2dUILayout>();
		return (layout.GetMaxBounds() - layout.GetMinBounds()).y; 
	} 
}

public float boundW
{ 
	get 
	{
    	
		tk2dUILayout layout = GetComponent<tk2dUILayout>();
		return (layout.GetMaxBounds() - layout.GetMinBounds()).x; 
	} 
}

public tk2dUIToggleButton toggleBtn { get { return mToggle; } }
public Vector3 pos{ get { return mTrans.position; }}

void Awake ()
{
	mToggle = GetComponent<tk2dUIToggleButton>();
	mTrans = GetComponent<Transform>();
}

}
