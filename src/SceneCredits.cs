using UnityEngine;

/// <summary>
/// Scrolls the credits label upward every frame. When the label passes its estimated text height,
/// or the back button is clicked, the credits scene asks for the defence setup scene.
/// </summary>
public class SceneCredits : MonoBehaviour {

	[SerializeField]
	private tk2dTextMesh mLblCredits;

	[SerializeField]
	private tk2dUIItem mBtnBack;

	Transform mLblTransform;
	float mContentHMax;
	float mContentHCur;

	[SerializeField]
	private float mScrollSpd = 0.1F;

	void Awake()
	{
		mLblTransform = mLblCredits.transform;
		// The height comes from tk2d's estimated mesh bounds for the current text, so the text
		// must be set before Awake.
		mContentHMax = mLblCredits.GetEstimatedMeshBoundsForString (mLblCredits.text).size.y;
		mContentHCur = mLblTransform.localPosition.y;
		mBtnBack.OnClick += BackToScene;

		SceneMgr.Instance.TransitionIn (SceneMgr.TRANSITION.FADE);
	}

	void Update()
	{
		Vector3 lPos = mLblTransform.localPosition;
		mContentHCur += Time.smoothDeltaTime * mScrollSpd; 
		lPos.y = mContentHCur;
		mLblTransform.localPosition = lPos;

		// Two units of margin let the last line clear the view before the scene changes.
		if (lPos.y > 2 + mContentHMax) {
			BackToScene ();
		}
	}

	void BackToScene()
	{
		SceneMgr.Instance.SetNextScene ("SceneRTSGameDefenceSetup", SceneMgr.TRANSITION.FADE);
	}
}
