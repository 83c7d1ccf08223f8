/*
 * Models a damageable submarine that wanders inside a circle around mParentTransform. Reset places
 * it at a random point in mBoundRandom with a random heading and starts StateWander. ApplyDamage
 * raises OnHit and switches to StateSinking. That state pitches the submarine and pushes it
 * downward until it falls below y = -900. StateSunken then raises OnSunken and deactivates the
 * object. The owner must set radiusContainment, which the wander loop reads on every frame.
 */
using System.Collections;
using Activate.Unity.Util;
using UnityEngine;

public class Submarine : MonoBehaviour, IDamageable {
	[SerializeField]
	private LayerMask mLayerWall;
	[SerializeField]
	private ParticleSystem mParticleDestroy;
	[SerializeField]
	private Bounds mBoundRandom;
	[SerializeField]
	private Transform mParentTransform;
	[SerializeField]
	private GameObject mParticleSinkContainer;
	private AgentSteer mSteer;
	private OrientationSetup mOrient;
	private float mRadiusContainment;
	[SerializeField]
	private float mSteerForceMax = 100f;
	public event System.Action OnHit, OnSunken;
	public Vector3 position { get { return mSteer.position; } }
	public float radiusContainment { set { mRadiusContainment = value; } }
	public int hitPoints { get { return 0; } }
	private StateMachine<State> mState;
	void Awake() {
		mSteer = GetComponent<AgentSteer>();
		mOrient = GetComponent<OrientationSetup>();
		mState = new StateMachine<State>(this, State.StateWander);
	}
	void OnDisable() {
		mState.OnDisable();
	}
	public void Reset() {
		Vector3 sz = mBoundRandom.extents;
		// The offset spans ±extents on x and z, and y stays at the bounds centre height. With
		// extents (50, 10, 30), x falls in [-50, 50] and z in [-30, 30].
		Vector3 pos = mParentTransform.position + mBoundRandom.center + 
			new Vector3(Random.Range(-sz.x, sz.x), 
			0f, Random.Range(-sz.z, sz.z));
		Transform steerT = mSteer.transform;
		steerT.position = pos;
		steerT.rotation = Quaternion.Euler(0, Random.Range(0, 360), 0);
		mSteer.SteerWanderReset();
		mSteer.ResetForce();
		mOrient.lookDir = steerT.forward;
		mOrient.RotationApply();
		gameObject.SetActive(true);
		mParticleSinkContainer.SetActive(false);
		mState.Start(State.StateWander);
	}
	IEnumerator StateWander() {
		while (mState.isUpdating) {
			Vector3 areaCenter = mParentTransform.position ;
			if (!Vector.WithinRadius(areaCenter, mSteer.position, mRadiusContainment, mSteer.radius)) {
				// When the submarine leaves the containment circle, it is pushed straight back
				// toward the parent's position at full force.
				Vector3 steerContain = (areaCenter - mSteer.position).normalized * mSteerForceMax;
				mSteer.ApplyForce(steerContain, mSteerForceMax);
			}
			// The wander force is capped at half the maximum and is added to full forward thrust,
			// so the submarine keeps moving ahead while it meanders.
			Vector3 steerWander = mSteer.SteerWander(2500f, mSteer.radius, 0.5f,
												 mSteer.transform.forward, mSteerForceMax * 0.5f);
			Vector3 steerForward = mSteer.transform.forward * mSteerForceMax;
			mSteer.ApplyForce(steerWander + steerForward, mSteerForceMax);
			mOrient.lookDir = mSteer.velocity;
			yield return new WaitForEndOfFrame();
		}
	}
	IEnumerator StateSinking() {
		// Saves the orientation speed so it can be restored after sinking. The value 7 makes the
		// nose turn quickly.
		float oriLerp = mOrient.lerpSpeed;
		mOrient.lerpSpeed = 7f;
		// The local (0, 1, 1) direction tilts the look target up and forward, pitching the hull as
		// it goes down.
		Vector3 lookDir = mSteer.transform.TransformDirection(new Vector3(0f, 1f, 1f)) *1000f;
		mParticleSinkContainer.SetActive(true);
		while (mState.isUpdating) {
			mOrient.lookDir = lookDir;
			Debug.DrawRay(mSteer.transform.position, lookDir, Color.red);
			mSteer.ApplyForce(Vector3.down * mSteerForceMax * 0.25f, mSteerForceMax);
			if (mSteer.position.y < -900f) {
				mState.nextState = State.StateSunken;
			}
			yield return new WaitForEndOfFrame();
		}
		mOrient.lerpSpeed = oriLerp;
	}
	IEnumerator StateSunken() {
		if (OnSunken != null) OnSunken();
		gameObject.SetActive(false);
		while (mState.isUpdating) {
			yield return new WaitForEndOfFrame();
		}
	}
	void OnDrawGizmos() {
		Gizmos.DrawWireCube(mParentTransform.position + mBoundRandom.center, mBoundRandom.size);
	}
	/// <summary>
	/// The dmg value is not read. Any hit starts sinking.
	/// </summary>
	public void ApplyDamage(float dmg) {
		if (OnHit != null) OnHit();
		mState.nextState = State.StateSinking;
	}
	enum State { StateWander=0, StateSinking, StateSunken, Max}
}
