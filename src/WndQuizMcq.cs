/*
 * A modal multiple-choice quiz. On Start it fills up to four answer slots from a random configured
 * question and hides the unused slots. DONE appears only after a toggle changes. The first DONE
 * click grades the answer: it colours the correct toggle and any wrong pick, locks the toggles and
 * awards BONUS_VP_MCQ when correct. The second click closes the window.
 */
using UnityEngine;

public class WndQuizMcq : WndModalTransitionBase<WndQuizMcq.BTN> {
	public enum BTN {
		CLOSE,
		DONE
	}
	
	[SerializeField]
	[EnumArrayMap(typeof(BTN))]
	private tk2dUIItem[] mBtns;

	[SerializeField]
	private tk2dUIItem[] mBtnAnswers = new tk2dUIItem[4];

	[SerializeField]
	private tk2dTextMesh[] mLblAnswers = new tk2dTextMesh[4];

	/// <summary>
	/// Serialized, but overwritten by ContentSetup.
	/// </summary>
	[SerializeField]
	private int mCorrectIdx;

	[SerializeField]
	private tk2dTextMesh mLblQuestion;

	[SerializeField]
	private tk2dTextMesh mLblStatus;

	[SerializeField]
	private tk2dTextMesh mLblBtnDone;

	[SerializeField]
	private tk2dSprite mSpriteCorrect;

	[SerializeField]
	private tk2dSprite mSpriteWrong;

	[SerializeField]
	private Color mColorCorrect = Color.green;

	[SerializeField]
	private Color mColorWrong = Color.red;

	//------------------
	private tk2dUIToggleButtonGroup mToggleGroup;

	private bool mAnswered;

	//==========================
	protected override void OnAwake() {
		mToggleGroup = GetComponentInChildren<tk2dUIToggleButtonGroup>();
		mToggleGroup.OnChange += OnToggleChg;
		mBtns[(int)BTN.DONE].gameObject.SetActive(false);
	}

	private void Start() {
		ContentSetup();
	}

	private void ContentSetup() {
		CfgMcq.Attr qMCQ = CfgMgrFacade.Instance.cfgMcq.RandomQuestionGet();
		mLblQuestion.text = qMCQ.question;
		LblUpdate(mLblQuestion);

		int ansLen = qMCQ.answers.Length;
		for(int i=0; i<ansLen; i++) {
			mLblAnswers[i].text = qMCQ.answers[i];
			LblUpdate(mLblAnswers[i]);
		}

		mCorrectIdx = qMCQ.correctIdx;

		// For example, three answers give unused = 1, so button 3 is hidden. More than four
		// answers would run past the four label slots.
		int unused = 4-ansLen;
		for(int i=ansLen; i<(ansLen+unused); i++) {
			mBtnAnswers[i].gameObject.SetActive(false);
		}
	}

	private void OnToggleChg(tk2dUIToggleButtonGroup toggleGrp) {
		mBtns[(int)BTN.DONE].gameObject.SetActive(true);
	}

	protected override void OnBtnClicked(BTN btnId) {
		switch(btnId) {
		case BTN.DONE: {
			if(!mAnswered) {
				AnsEval();
			} else {
				WndClose();
			}
			break;
		}
		}
	}

	private void AnsEval() {
		mLblStatus.gameObject.SetActive(true);
		// The next DONE click closes the window instead of grading.
		mLblBtnDone.text = "Done";

		SetToggleColor(mCorrectIdx, true);

		// Disabling the colliders stops the answer being changed after grading.
		Collider[] tgs = mToggleGroup.GetComponentsInChildren<Collider>();
		for(int i=0; i<tgs.Length; i++) {
			tgs[i].enabled = false;
		}

		if(mCorrectIdx==mToggleGroup.SelectedIndex) {
			mLblStatus.text = string.Format("Correct Answer! You gain {0} credits", GameDefs.BONUS_VP_MCQ);

			mLblStatus.color = new Color(0.5f, 1f, 0.5f);

			GlobalDataGame.Instance.MyVptUpdate(GameDefs.BONUS_VP_MCQ);

		} else {
			SetToggleColor(mToggleGroup.SelectedIndex, false);
			mLblStatus.text = "Wrong Answer";
			mLblStatus.color = Color.red;
		}

		mAnswered = true;
	}

	private void SetToggleColor(int idx, bool isCorrect) {
		tk2dUIToggleButton toggle = mToggleGroup.ToggleBtns[idx];

		Color color = isCorrect?mColorCorrect:mColorWrong;

		tk2dSprite symbol = isCorrect?mSpriteCorrect:mSpriteWrong;

		tk2dBaseSprite toggleBase = toggle.GetComponentInChildren<tk2dBaseSprite>();
		toggleBase.color = color;

		// An offset in the toggle's local space that places the single tick or cross sprite beside
		// the chosen toggle.
		Vector3 localRes = new Vector3(1.033f, -0.284f, -0.02f);
		symbol.transform.position = toggle.transform.TransformPoint(localRes);
		symbol.gameObject.SetActive(true);
	}

	//=========================
	protected override tk2dUIItem[] BtnsGet() {
		return mBtns;
	}
}
