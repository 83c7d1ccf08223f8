/*
 * Runs the torpedo-guiding mini-game inside a parent mission, using its own state machine whose
 * states each have a coroutine of the same name. A round drops the torpedo from its start
 * position, then hands steering to the player once the drop is done. The round ends as a hit when
 * the submarine reports a collision, or as a miss when the torpedo stays past the target or leaves
 * the play area. Results go to the parent through BroadcastMsgToAll. The parent can force the
 * out-of-time state, and the HUD retry button or a re-enable starts a new drop.
 */
using UnityEngine;
using System.Collections;
using Vectrosity;




public class SceneTorpedoGuide : MonoBehaviour, ContextRtsGameMission3{
	//================================================================================
	// Module Enums
	//================================================================================
	enum State{
		Invalid=0,
		TorpedoDrop,
		TorpedoGuide,
		TorpedoMiss,
		TorpedoHit,
		OutOfTime,
		GameEnd,
		Max
	}

	/// <summary>
	/// Radius of the play area around this object. It is given to the submarine as its containment
	/// radius and used for the miss check.
	/// </summary>
	[SerializeField] private float mAreaRadius = 1000;
	[SerializeField] private float mLateralAccel=1f;
	//================================================================================
	//Interface
	//================================================================================
	public ContextRtsGameMission3Parent contextParent { get; set;}

	//================================================================================
	// Assets
	//================================================================================
	[Header("Cameras")]
	[SerializeField] private CamSubHunt mCamSubhunt;

	[SerializeField] private Torpedo mTorpedo;
	[SerializeField] private Submarine mSub;
	[SerializeField] private HUDTorpedoGuide mHUD;
	[SerializeField] private ParticleSystem mParticleBubbleZoom;
	//================================================================================
	// MonoBehaviour Functions
	//================================================================================
	private StateMachine<State> mState;
	private Vector3 mTorpedoStart;
	private Transform mTransform;
	/// <summary>
	/// Whether the current round hit. It is cleared on each drop and reported with the done
	/// message.
	/// </summary>
	private bool mIsHit;
	private void Awake(){
		mTransform = GetComponent<Transform>();
		// Created in Invalid so that OnEnable can tell whether Start has run yet.
		mState=new StateMachine<State>(this, State.Invalid);
		//hook torpedo events
		mTorpedo.OnDroppedDone+=OnTorpedoDroppedDone;
		//hook sub events
		mSub.radiusContainment = mAreaRadius;
		mSub.OnHit+=OnSubHit;
		// Sets the global shader tint property to white for this scene.
		Shader.SetGlobalColor ("_GlobalTint", Color.white);

	}
	private void Start(){
		//set up hud
		mHUD.OnRetryClick+=Retry;
		// The torpedo's position at Start becomes the spawn point for every later drop and retry.
		mTorpedoStart = mTorpedo.position;
		mState.Start (State.TorpedoDrop); 
	}
	private void OnEnable(){ 
		// Restarts only after Start has run, so the first enable does not start the machine twice.
		if(mState.curState!=State.Invalid){
			mState.Start (State.TorpedoDrop);
		}
	}
	private void OnDisable(){
		 mState.OnDisable(); 
	}
	public void ForceBuild(){
		// Briefly activates the object so the HUD can build, then leaves the object inactive.
		gameObject.SetActive (true);
		mHUD.ForceBuild ();
		gameObject.SetActive (false);
	}
	public void InputProcess(InputContext<RTSInputContext> input){
		if (mState.curState == State.TorpedoGuide) {
			// Tilt on the x axis is scaled by mLateralAccel (0.5 with the default of 1 gives 0.5)
			// and steers the camera and torpedo alike. Input is ignored outside the guide state.
			float accelToTurn = input.accelCur.x * mLateralAccel;
			mCamSubhunt.OnSteerLateral(accelToTurn);
			mTorpedo.SteerGuide(accelToTurn);
		}
	}
	public void GameOutOfTimeSet(){
		mState.nextState = State.OutOfTime;
	}
	//================================================================================
	//State Machine
	//================================================================================
	private IEnumerator TorpedoDrop(){
		mCamSubhunt.CamShakeNormalSet();
		mParticleBubbleZoom.Play();
		mIsHit = false;
		mHUD.indicatorShow=false;
		//set up torpedo
		mTorpedo.Reset(mTorpedoStart);
		mTorpedo.gameObject.SetActive(true);
		mCamSubhunt.chase=true;
		//set up sub
		mSub.Reset();

		// Steers the falling torpedo on each physics step until its drop-done event moves the
		// machine to TorpedoGuide.
		while(mState.isUpdating){
			//update torpedo loop here
			mTorpedo.SteerDropped();
			yield return new WaitForFixedUpdate();
		}
	}
	private IEnumerator TorpedoGuide(){
		mParticleBubbleZoom.Play();
		mHUD.indicatorShow = true;
		// The torpedo's collider is enabled only while guiding and is turned off again on a miss.
		mTorpedo.colliderEnabled=true;
		float passedTargetElapsedTime = 0f;
		while(mState.isUpdating){
			// Passing the target must last more than 0.1 s without a break. The timer resets
			// whenever the torpedo is back in front, so a brief crossing is not a miss.
			if(mTorpedo.HasPassedTarget(mSub.position)){
				passedTargetElapsedTime += Time.deltaTime;
			}else{
				passedTargetElapsedTime=0;
			}
			if(passedTargetElapsedTime>.1f||
				!Activate.Unity.Util.Vector.WithinRadius(mTransform.position, mTorpedo.position, mAreaRadius, mTorpedo.radius)){
				mState.nextState = State.TorpedoMiss;
			}
			yield return new WaitForEndOfFrame();
		}
	}
	private IEnumerator TorpedoMiss() {
		mParticleBubbleZoom.Stop();
		mHUD.indicatorShow=false;
		mCamSubhunt.chase = false;
		mTorpedo.colliderEnabled=false;
		// Reports the miss as a false hit result, then waits two seconds before the end state.
		contextParent.BroadcastMsgToAll(RtsGameMission3.GAME_MSG.TORPEDO_GUIDE_HIT, false);
		yield return new WaitForSeconds(2.0f);
		mState.nextState=State.GameEnd;

	}
	private IEnumerator TorpedoHit(){
		mParticleBubbleZoom.Stop();
		mIsHit = true;
		mHUD.indicatorShow=false;
		mCamSubhunt.CamShakeImpactSet();
		mCamSubhunt.chase=false;
		mCamSubhunt.lookAt=true;
		contextParent.BroadcastMsgToAll(RtsGameMission3.GAME_MSG.TORPEDO_GUIDE_HIT, true);
		Transform subT = mSub.transform;
		float elapsedTime = 0;
		while(mState.isUpdating){
			// Holds the impact view for just over three seconds before ending, and the camera is
			// reset once the state is left.
			if(elapsedTime>3f){
				mState.nextState = State.GameEnd;
			}else{
				elapsedTime+=Time.deltaTime;
			}
			yield return new WaitForEndOfFrame();
		}
		mCamSubhunt.lookAt=false;
		mCamSubhunt.Reset();
	}
	private IEnumerator OutOfTime() {
		mParticleBubbleZoom.Stop();
		mHUD.indicatorShow=false;
		// Stops the torpedo and idles until the machine leaves this state. No result is reported
		// here.
		mTorpedo.Stop();
		while(mState.isUpdating){
			yield return new WaitForEndOfFrame();
		}
	}
	private IEnumerator GameEnd(){
		mParticleBubbleZoom.Stop();
		// Sends the done message once on entry with the round's hit flag, then idles until a retry
		// or disable.
		contextParent.BroadcastMsgToAll(RtsGameMission3.GAME_MSG.TORPEDO_GUIDE_DONE, mIsHit);
		while(mState.isUpdating){
			yield return new WaitForEndOfFrame();
		}
	}
	//================================================================================
	// Sub Event Listeners
	//================================================================================
	private void OnSubHit(){
		mState.nextState = State.TorpedoHit;
	}
	//================================================================================
	// Torpedo event listeners
	//================================================================================
	private void OnTorpedoDroppedDone(){
		mState.nextState = State.TorpedoGuide;
	}
	//================================================================================
	// HUD events listerner
	//================================================================================
	private void Retry(){
		mState.nextState = State.TorpedoDrop;
	}
	//================================================================================
	// Others
	//================================================================================
	private void OnDrawGizmos(){
		Gizmos.DrawWireSphere(transform.position, mAreaRadius);
	}
	public object ProcessMsg (RtsGameMission3.GAME_MSG msg, params object[] param){
		// Messages from the parent are ignored and nothing is returned.
		return null;
	}
}
