/*
 * Drives a submarine item with containment, separation and wander forces on its AgentSteer, kept
 * on the horizontal plane. Each Update applies the forces and then aims OrientationSetup along the
 * steering forward with y removed. It also stores the water height sent through IWaterWaveFollow.
 */
using Activate.Unity.Util;

using UnityEngine;

[RequireComponent(typeof(AgentSteer))]

[RequireComponent(typeof(OrientationSetup))]
public class RtsObjectSub : RtsObjectItm, IHasAgentSteer, IWaterWaveFollow
{
	#region slots

	[SerializeField]
	private float mSteerForceMax = 100f;

	[SerializeField]
	private float mWanderForwardPt = 100f;

	[SerializeField]
	private LayerMask mLayerObstacle;
	#endregion
	#region privates
	private AgentSteer mSteer;
	private OrientationSetup mOrientationSetup;
	private float mWaterYPos;
	#endregion
	#region properties

	public float waterY
	{
		get { return mWaterYPos; }
	}

	public AgentSteer agentSteer
	{
		get{ return mSteer; }
	}

	/// <summary>
	/// Turning steering off both stops the agent and disables the AgentSteer component.
	/// </summary>
	public bool steerEnable
	{
		set
		{
			print ("STEER:" + value);
			// stop receives the opposite value of enabled.
			mSteer.stop = !value;
			mSteer.enabled = value;
		}
	}

	#endregion

	#region unity methods

	protected override void Awake()
	{
		base.Awake();
		mSteer = GetComponent<AgentSteer>();
		mOrientationSetup = GetComponent<OrientationSetup>();
	}
	void Update ()
	{
		SteerWander();
		Vector3 look = mSteer.forward;
		look.y =0;
		mOrientationSetup.lookDir = look;
	}

	#endregion
	void SteerWander()
	{
		
		// The agent's radius serves as the speed scale for the containment and wander distances.
		float maxSpeed = mSteer.radius;
		Vector3 contained = mSteer.SteerContainment(maxSpeed * 2.5f, maxSpeed * 1.5f, 0, 75, mLayerObstacle, mSteerForceMax *1.5f);
		// itmsAll comes from RtsObjectItm and holds the items to keep apart from.
		Vector3 sep = mSteer.FlockSeperate(itmsAll, 3, mSteerForceMax);
		Vector3 wander = mSteer.SteerWander(mWanderForwardPt, maxSpeed, 5 ,Vector3.forward, mSteerForceMax);

		// Vertical parts are removed so the sub only steers horizontally.
		contained.y = 0;
		sep.y = 0;
 
		// Containment is applied without the force cap passed to the other two forces.
		mSteer.ApplyForce(contained);
		mSteer.ApplyForce(sep, mSteerForceMax);
		mSteer.ApplyForce(wander, mSteerForceMax);
	}

	public void WaveYSet(float waveY)
	{
		mWaterYPos = waveY;
	}

	/// <summary>
	/// Explicit interface member that returns this component's GameObject.
	/// </summary>
	GameObject IWaterWaveFollow.gameObject
	{
		get { return gameObject; }
	}
}
