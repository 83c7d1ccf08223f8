using UnityEngine;

/// <summary>
/// Hovering air unit: while idle it brakes to a standstill and climbs to its ground offset at
/// mClimbRate (ratio per second); a subclass that sets mGrounOffsetRatioCur to 1 in Start begins
/// at full height.
/// </summary>
public abstract class UnitAirHover : UnitAir {
	[SerializeField]
	protected float mClimbRate = 0.5f;

	protected override void OnIdleUpdate() {
		base.OnIdleUpdate();
		mAgentSteer.ApplyForce(-mAgentSteer.velocity, mSteerForceMax);

		mGrounOffsetRatioCur = Mathf.MoveTowards(mGrounOffsetRatioCur, 1, Time.deltaTime * mClimbRate);
		Vector3 pos = mTransform.position;
		pos.y = groundPos.y + mOffsetYGround * mGrounOffsetRatioCur;
		mTransform.position = pos;
	}
}
