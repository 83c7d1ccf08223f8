/*
 * Serves as the front for the attack screen HUD. It forwards deploy-slot calls to
 * HUDPanelDeployUnit and passes the destroyed-button and end-game click events straight through.
 * It toggles the countdown and reward displays and writes the time, damage and player labels.
 * LblDamageSet rewrites the damage percentage only when it changes and plays a short scale bounce
 * driven by mAnimCurve.
 */
using UnityEngine;

public class RtsHudAttack : MonoBehaviour
{
	const float BOUNCE_DUR = 0.3f;
	public enum LBL
	{
		TIME_HEADING,
		TIME,
		END_GAME,
		DAMAGE,
	}

	[SerializeField] HUDPanelDeployUnit mPanelUnitDeploy;
	[SerializeField] tk2dUIItem mBtnEndGame;
	[SerializeField] CountdownSprite mSpriteCountDown;
	[SerializeField] AnimationCurve mAnimCurve;
	[SerializeField] HUDRewards mHudReward;
	[SerializeField] HUDPlayerInfo mPlayerInfoAtk;
	[SerializeField] HUDPlayerInfo mPlayerInfoDef;
	
	[EnumArrayMap(typeof(LBL))]
	[SerializeField] [Header("LABELS")] tk2dTextMesh[] mLbls;

	/// <summary>
	/// Starts at -1 so the LblDamageSet(0) call in Awake counts as a change and writes 0%.
	/// </summary>
	int mDamageCur = -1;

		#region Interface methods
	public int selectedDeploySlotCur{get { return mPanelUnitDeploy.curSelectedSlotIdx; } }

	public event System.Action<int> OnBtnDeployDestroyed
	{
		// Handlers go straight onto the panel's event; this class keeps no list of its own.
		add { mPanelUnitDeploy.mOnBtnDeployDestroyed += value; }
		remove { mPanelUnitDeploy.mOnBtnDeployDestroyed -= value; }
	}
	
	public event System.Action OnBtnEnd
	{
		add{ mBtnEndGame.OnClick += value; }
		remove{ mBtnEndGame.OnClick -= value; }
	}

	public bool countdownShow
	{
		set{ mSpriteCountDown.gameObject.SetActive(value); }
	}

	public HUDRewards hudReward
	{
		get { return mHudReward; }
	}

	public bool rewardShow
	{
		set { mHudReward.gameObject.SetActive(value); }
	}
	
	void Awake()
	{
		LblDamageSet(0);
	}

	public void PlayerInfoInit(string atkName, int atkLvl, int atkMedal, string defName, int defLvl, int defMedal)
	{
		// Only name, level and the medal count, which lands in the RP label, are set; -1 for VP
		// and XP leaves those labels unchanged.
		mPlayerInfoAtk.Init(atkName,atkLvl, atkMedal,-1,-1);
		mPlayerInfoDef.Init(defName,defLvl, defMedal,-1,-1);
	}
	
	public void PanelUnitInit(UNITS[] unitsInSlot)
	{
		mPanelUnitDeploy.PanelUnitInit(unitsInSlot);
	}

	public void PanelUnitDeployed(int idx)
	{
		mPanelUnitDeploy.PanelUnitDeployed(idx);
	}

	public void PanelUnitDestroyed(int idx)
	{
		mPanelUnitDeploy.PanelUnitDestroyed(idx);
	}

	public BtnHudDeploy PanelUnitSlotGet(int slotIdx)
	{
		return mPanelUnitDeploy.SlotGet(slotIdx);
	}

	public void CountdownTimeSet(int time)
	{
		mSpriteCountDown.TimeSet(time);
	}

	public void LblTimeSet(string time)
	{
		mLbls[(int)LBL.TIME].text = time;
	}

	public void LblDamageSet(int dmg)
	{
		if(mDamageCur == dmg)
			return;
		
		mLbls[(int)LBL.DAMAGE].text = dmg +"%";
		
		// Each change starts a new bounce coroutine without stopping earlier ones.
		StartCoroutine(Util.ExecuteWithDuration(BOUNCE_DUR, LblDamageBounce));
		
		mDamageCur = dmg;
	}

	void LblDamageBounce(float curT)
	{
		float duration = BOUNCE_DUR;
		float incr = 1f/duration;
		// curT is normalised by BOUNCE_DUR, e.g. curT 0.15 evaluates the curve at 0.5; a curve
		// value of 1 gives a scale of 1.5.
		float val = 1f + mAnimCurve.Evaluate(incr * curT) * 0.5f;
		
		mLbls[(int)LBL.DAMAGE].transform.localScale = new Vector3(val, val, val);
	}

	public void LblSet(LBL id, string text)
	{
		mLbls[(int)id].text = text;
	}
	
	public void LblSet(LBL id, int val)
	{
		mLbls[(int)id].text = Util.StrNumberFormat(val);
	}
		#endregion

}
