/*
 * Runs a flyby past a target. FlybyBegin puts the plane at an offset from the target built by
 * Math.RandomPos from a vector of length speedMax times the estimated time, keeps the plane's own
 * height, and sets a destination an equal distance beyond the target. Each frame the steering
 * seeks that destination with horizontal force only, the shooter aims at whatever the range check
 * reports, and LateUpdate turns the plane along its steering direction.
 */
using UnityEngine;

using Activate.Unity.Util;

public class PlaneFlybyAtk : MonoBehaviour {
    [SerializeField] private Transform mTarget;
    [SerializeField] private float mSteerForceMax = 100;
    [SerializeField] private float mRadiusStart = 100f;

    private AgentSteer mSteer;
    private OrientationSetup mOrient;
    private Shooter mShooter;
    private TargetRangeChk mRangeChk;
    private Vector3 mCurDest;

    void Awake(){
        mSteer = GetComponent<AgentSteer>();
        mOrient = GetComponent<OrientationSetup>();
        mShooter = GetComponent<Shooter>();
        mRangeChk = GetComponent<TargetRangeChk>();
    }

    void Start(){
        // Starts an initial flyby sized for 1 second before any Show call.
        FlybyBegin(1f);
    }

    public void FlybyBegin(float estimatedTime){
        float dist = mSteer.speedMax * estimatedTime;
        
        Transform trans = mSteer.transform;
        Vector3 spawnPos = mTarget.position + Math.RandomPos(new Vector3(0, 0, dist), Vector3.up);
        // The plane keeps its current altitude instead of the target's.
        spawnPos.y = trans.position.y;
        trans.position = spawnPos;
        Vector3 dir = mTarget.position - spawnPos;
        float mag = dir.magnitude;
        dir.Normalize();

        dir.y = 0f;
        // The destination mirrors the spawn point across the target, so the plane passes over it.
        mCurDest = mTarget.position + dir * mag;

        mShooter.ShootReset();

        mSteer.ResetForce();
        mSteer.velocity = dir * mSteerForceMax;
    }

    void Update(){
        Vector3 force = mSteer.SteerSeekConstant(mCurDest, mSteerForceMax);	
        // Dropping the vertical force keeps the flight level.
        force.y = 0;
        mSteer.ApplyForce(force, mSteerForceMax);
        mShooter.target = mRangeChk.targetCurInRange;
    }

    public bool ReachedDest(){
        Vector3 yFixed = mSteer.position;
        yFixed.y = mCurDest.y;
        // Ignores height and checks whether the plane is within 200 units of the destination.
        return Vector.WithinRadius(yFixed, mCurDest, 200f);
    }

    void LateUpdate(){
        mOrient.lookDir = mSteer.forward;
    }

    void OnDrawGizmos(){
        Gizmos.DrawWireSphere(mTarget.position, mRadiusStart); 
    }
}
