using UnityEngine;

/// <summary>
/// Target dispatcher pool.
/// </summary>
public class PoolRadarTargetDispatcher : ObjectPooler<RadarTargetDispatcher> {
	/// <summary>
	/// Arrgo viisual effects to go towards the target transform.
	/// </summary>
	/// <param name="target">Target's transform component.</param>
    public RadarTargetDispatcher DispatchTarget(ITargetDispatchable target, out float estimatedTime){
        RadarTargetDispatcher dispatcher = Claim();
        // The estimated travel time comes from the dispatcher, and the caller uses it to time the
        // preview.
        estimatedTime = dispatcher.Dispatch(target);
        return dispatcher;
    }

    public RadarTargetDispatcher DispatchTarget(Vector3 target){
        RadarTargetDispatcher dispatcher = Claim();
        dispatcher.Dispatch(target);
        return dispatcher;
    }
}
