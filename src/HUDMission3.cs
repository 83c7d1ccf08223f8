/*
 * Mission HUD that exposes the reveal toggle and torpedo-guide test button, and writes the score
 * and floating "+N" labels. The FPS label is hidden in Awake.
 */
using UnityEngine;
using Activate.Unity.Util;
public class HUDMission3 : RtsHudMissionBase
{
	[SerializeField]
	tk2dTextMesh mLblFps;
	
	[SerializeField]
	tk2dUIToggleButton mToggleReveal;

	[SerializeField]
	tk2dUIItem mBtnTestTorpedoGuide;

	[SerializeField]
	tk2dTextMesh mLblScore;

	[SerializeField]
	Tk2dUILblFloat mLblFloating;

	private FpsCounter mFps = new FpsCounter();
	#region properties
	public tk2dUIToggleButton toggleReveal
	{
		get{ return mToggleReveal; }
	}

	public tk2dUIItem btnTestTorpedoGuide
	{
		get{ return mBtnTestTorpedoGuide; }
	}

	#endregion

	void Awake()
	{
		mLblFps.gameObject.SetActive(false);
	}

	public void LblFloatingSet(int val, Vector3 worldPos)
	{
		// Shows "+val" at the given world position; val = 25 shows "+25". The meaning of 50 lies
		// in Tk2dUILblFloat.Show.
		mLblFloating.Show("+" + val.ToString(), worldPos, 50);
	}
	public void LblScoreSet(int score)
	{
		mLblScore.text = score.ToString();
	}

}
