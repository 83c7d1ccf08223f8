/*
 * Hover unit that starts with its ground offset ratio at full height and whose attribute setup
 * only prints a line.
 */
using UnityEngine;

/// <summary>
/// Temporarily high
/// </summary>
public class UnitAirUAV : UnitAirHover {
    protected override void OnUnitAttrInit(CfgUnitInfo.Attr attr) {
        print("UAV INIT");
    }

    protected override void Start() {
        base.Start();
        mGrounOffsetRatioCur = 1;
    }
}
