/*
 * Controls an air unit's dipping sonar and torpedo through a STATE_SONAR state machine, each state
 * having a coroutine of the same name. Dropping the sonar lowers a rope and then animates the area
 * mask's _CutOff toward 0.03 over one second, and only then marks the sonar deployed. Pulling
 * clears that flag first and animates the mask back to 1. Moving pulls the sonar, and entering
 * idle drops it again, but only after SonarBegin has moved the machine off StateInvalid. A torpedo
 * deploy fires the projectile downward, waits for it to pass ground level, plays the impact
 * particle, resets, and moves to StateTorpedoDeployDone. Each state raises OnStateSonarEnter, and
 * the IWaterWaveFollow members keep the shadow on the water height.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnitExtSubHunt : UnitBaseExt, IWaterWaveFollow
{
	#region Delegates
	public enum STATE_SONAR
	{
		StateInvalid,

		StateSonarPull,
		StateSonarDrop,
		StateTorpedoDeploy,
		StateTorpedoDeployDone,
	}
	#endregion

	#region Event/Delegates
	public event System.Action<STATE_SONAR>							OnStateSonarEnter;
	#endregion

	#region Const
	private const float MASK_CUTOFF_MIN								= 1f;
	private const float MASK_CUTOFF_MAX								= 0.03f;
	#endregion

	#region MonoBehaviourFunctions		//	In Order of Execution
	private void Awake()
	{
		// Starts in StateInvalid, which the other hooks treat as "sonar never started".
		mStateSonar 												= new StateMachine<STATE_SONAR>(this, STATE_SONAR.StateInvalid);
		mJointScale													= GetComponentInChildren<RopeJointScale>();
		// Renderer.material gives this renderer its own material instance, so _CutOff changes
		// affect only this unit's mask.
		mMatAreaMask												= mAreaMask.material;
	}
	private void OnEnable()
	{
		// Re-enabling redeploys the sonar only if it had been started before being disabled.
		if (mStateSonar.curState != STATE_SONAR.StateInvalid) {
			mStateSonar.Start(STATE_SONAR.StateSonarDrop);
		}
	}
	private void OnDisable()
	{
		mStateSonar.OnDisable();
	}
	private void Start()
	{
		mUnitAir													= mUnit as UnitAir;
		if (mUnitAir == null) {
			Debug.LogError("ONLY EXTEND AIR UNITS");
			Debug.Break();
		}

		mUnitAir.GroundOffsetUpdate(0.25f);
		
		// Starts the mask at the same value a pull animates back to.
		mMatAreaMask.SetFloat("_CutOff", MASK_CUTOFF_MIN);
	}
	#endregion

	#region Fields
	[SerializeField] private CollisionTriggerEvent					mCollEvent;
	
	[SerializeField] private Renderer								mAreaMask;

	[SerializeField][Header("Torpedo Components")] private 
		ProjectileBomb												mTorpedo;
	[SerializeField] private ParticleSystem							mTorpedoParticle;
	[SerializeField] private GameObject								mTorpedoShadow;

	private StateMachine<STATE_SONAR>								mStateSonar;
	private UnitAir													mUnitAir;
	private Material												mMatAreaMask;
	private RopeJointScale											mJointScale;
	private bool													mSonarDeployed;
	#endregion

	#region Properties
	/// <summary>
	/// Reads the air unit's position. Assignments are ignored.
	/// </summary>
	public Vector3 position {
		get {
			return mUnitAir.position;
		}
		set {
		}
	}
	public bool isSonarDeployed {
		get {
			return mSonarDeployed;
		}
	}
	/// <summary>
	/// True only during the deploy state itself, not once it reaches StateTorpedoDeployDone.
	/// </summary>
	public bool isTorpedoDeployed {
		get {
			return mStateSonar.curState == STATE_SONAR.StateTorpedoDeploy;
		}
	}
	#endregion

	#region Methods
	#region External
	public void		SonarBegin()
	{
		mStateSonar.Start(STATE_SONAR.StateSonarDrop);
	}
	public void		TorpedoDeploy()
	{
		mStateSonar.nextState														= STATE_SONAR.StateTorpedoDeploy;
	}
	#endregion
	#region OverridesMethods
	public override void OnIdleEnter()
	{
		if (mStateSonar.curState != STATE_SONAR.StateInvalid) {
			mStateSonar.nextState													= STATE_SONAR.StateSonarDrop;
		}
	}
	public override void OnIdleUpdate()
	{
	}
	public override void OnIdleExit()
	{
	}
	public override void OnDeathEnter()
	{
	}
	public override void OnDeathUpdate()
	{
	}
	public override void OnDeathExit()
	{
	}
	public override void OnDestMoveEnter()
	{
		mStateSonar.nextState														= STATE_SONAR.StateSonarPull;
	}
	public override void OnDestMoveUpdate()
	{
	}
	public override void OnDestMoveExit()
	{
	}

	public override void OnTargetSeekEnter()
	{
	}
	public override void OnTargetSeekUpdate()
	{
	}
	public override void OnTargetSeekExit()
	{
	}

	public override void OnTargetSeekHoldEnter()
	{
	}
	public override void OnTargetSeekHoldUpdate()
	{
	}
	public override void OnTargetSeekHoldExit()
	{
	}

	public override void OnMoveTo(Vector3[] pathDest)
	{
	}

	public override void OnMoveTo(Vector3 targetDest)
	{
		mStateSonar.nextState														= STATE_SONAR.StateSonarPull;
	}

	public override void OnStop()
	{
	}

	/// <summary>
	/// This extension cancels any non-null seek by clearing the unit's target.
	/// </summary>
	public override void OnTargetSeek(AbstractRTSObject target)
	{
		if (target != null) {
			print("SEEKA:" + target.name);
			mUnit.TargetSeek(null);
		}
	}
	#endregion
	#region States
	/// <summary>
	/// Starts from the current cutoff, so a reversal mid-animation continues from where it is. For
	/// example, a reveal from 0.5 uses a delta of -0.47, so the value runs from 0.5 to 0.03.
	/// </summary>
	private IEnumerator SonarAreaReveal(bool reveal)
	{
		float start																		= mMatAreaMask.GetFloat("_CutOff");
		float dest																		= reveal ? MASK_CUTOFF_MAX : MASK_CUTOFF_MIN;
		float delta																		= dest - start;

		yield return StartCoroutine(Util.ExecuteWithDurationBreak(1F, this.OnSonarReveal, start, delta));
	}
	/// <summary>
	/// Sets start + ratio × delta. The start and delta arrive as boxed floats in param. It returns
	/// the machine's isUpdating flag to the duration helper.
	/// </summary>
	private bool OnSonarReveal(float ratio, params object[] param)
	{
		float start																		= (float)param[0];
		float delta																		= (float)param[1];
		mMatAreaMask.SetFloat("_CutOff", start + ratio * delta);
		return mStateSonar.isUpdating;
	}
	private IEnumerator			StateSonarPull()
	{
		print("SONAR PULL");

		// The flag is cleared before the mask animation, so isSonarDeployed turns false as soon as
		// a pull begins.
		mSonarDeployed																	= false;
		mJointScale.Pull(true);
		if (OnStateSonarEnter != null) {
			OnStateSonarEnter(STATE_SONAR.StateSonarPull);
		}

		yield return StartCoroutine(SonarAreaReveal(false));

		while (mStateSonar.isUpdating) {
			yield return new WaitForEndOfFrame();
		}
	}
	private IEnumerator 		StateSonarDrop()
	{
		print("SONAR DROPPING");
		mJointScale.Pull(false);	
		// Waits until the rope scale is exactly 1, or until the state is left.
		while (mJointScale.scaleY != 1) {
			if (!mStateSonar.isUpdating) {
				break;
			}
			yield return new WaitForEndOfFrame();
		}
		if (OnStateSonarEnter != null) {
			OnStateSonarEnter(STATE_SONAR.StateSonarDrop);
		}
		yield return StartCoroutine(SonarAreaReveal(true));

		// Set only after the reveal finishes, so the sonar counts as deployed once the area is
		// shown.
		mSonarDeployed																	= true;
		while (mStateSonar.isUpdating) {
			yield return new WaitForEndOfFrame();
		}
	}
	private IEnumerator 		StateTorpedoDeployDone()
	{
		print("TORPEDO DROP DONEEE");
		mStateSonar.Stop();

		if (OnStateSonarEnter != null) {
			OnStateSonarEnter(STATE_SONAR.StateTorpedoDeployDone);
		}

		while (mStateSonar.isUpdating) {
			print("DONEEEE");
			yield return new WaitForEndOfFrame();
		}

	}
	private IEnumerator 		StateTorpedoDeploy()
	{
		mTorpedo.gameObject.SetActive(true);
		Transform t																		= mTorpedo.transform;
		Vector3 startPos																= t.position;
		// Fires along the unit's local down axis, scaled by 200 and converted to world space.
		mTorpedo.Shoot(startPos, mUnit.transform.TransformDirection(Vector3.down * 200F), 350F, mUnit.collider, mUnit.transform);

		mTorpedoShadow.SetActive(true);

		if (OnStateSonarEnter != null) {
			OnStateSonarEnter(STATE_SONAR.StateTorpedoDeploy);
		}

		// The torpedo counts as having hit once its y drops below the unit's ground y. The impact
		// is placed at the launch x and z, 0.1 above the ground.
		while (t.position.y >= mUnitAir.groundPos.y) {
			yield return new WaitForEndOfFrame();
		}
		Vector3 impactPos																= startPos;
		impactPos.y																		= mUnitAir.groundPos.y + 0.1F;

		mTorpedo.ParticleShow(impactPos, Vector3.down, mTorpedoParticle);
		mTorpedo.gameObject.SetActive(false);
		mTorpedoShadow.SetActive(false);
		
		yield return new WaitForSeconds(mTorpedoParticle.duration);
		mTorpedoParticle.gameObject.SetActive(false);
		// Resets the torpedo to its launch position so it can be deployed again.
		t.position																		= startPos;

		mStateSonar.nextState															= STATE_SONAR.StateTorpedoDeployDone;
	}

	#endregion
	public void WaveYSet(float waveY)
	{
		// Keeps the shadow 0.1 above the wave height it is given.
		mUnitAir.ShadowGroundYSet(waveY + 0.1F);
	}
	GameObject IWaterWaveFollow.gameObject {
		get {
			return gameObject;
		}
	}
	#endregion
}
