using UnityEngine;

/// <summary>
/// Helicopter: moved by its move extensions, it turns to face the way it flies; a subclass may
/// set a look target after base.LateUpdate to face what it shoots at instead.
/// </summary>
public abstract class UnitAirChopper : UnitAir {

	protected override void LateUpdate() {
		base.LateUpdate();
		// A zero velocity is ignored by lookDir, so a hovering chopper keeps its last heading.
		mOrientationSetup.lookDir = mAgentSteer.velocity;
	}
}
