/*
 * Object pool that also tracks its claimed targets in a list. The radar scans this list, and each
 * target receives the same list as targetOthers. Add places a claimed target at a random offset
 * around the centre and slightly in front of it in z.
 */
using UnityEngine;
using System.Collections.Generic;

using Activate.Unity.Util;

public class PoolRadarTarget : ObjectPooler<RadarTarget> {
	[SerializeField] private Transform mCenter;
	private List<RadarTarget> mTargets = new List<RadarTarget>();

    public List<RadarTarget> list{
		get{ return mTargets; }
	}

    public RadarTarget Add(){
        RadarTarget target = Claim();
		Vector3 worldPos = mCenter.position + Math.RandomPos(new Vector3(0, 1.2f, 0f), Vector3.forward);
        worldPos.z = mCenter.position.z - 0.02f; //On top of radar but behind blips.
		target.transform.position = worldPos;
        // Every target holds the same list instance, so later additions and removals are visible
        // to all of them.
        target.targetOthers = mTargets;
        target.dispatched = false;
		mTargets.Add(target);
        return target;
    }

    public void Remove(RadarTarget target){
        Release(target);
        mTargets.Remove(target);
    }
}
