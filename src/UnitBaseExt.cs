/*
 * Subclasses get a UnitBase through Init and implement one hook for each order (seek, move, stop)
 * and for each enter, update and exit of the idle, move, seek, hold and death states.
 */
using UnityEngine;

public abstract class UnitBaseExt : MonoBehaviour {
    protected UnitBase mUnit;

    public UnitBase unitBase {
        get {
            return mUnit;
        }
    }

    public virtual void Init(UnitBase unitBase) {
        mUnit = unitBase;
    }

    /// <summary>
    /// Returns null unless overridden; subclasses handle only the messages they know.
    /// </summary>
    public virtual object OnProcessMsg(RTS_ENTITY_MSG msg, params object[] param) {
        return null;
    }

    public abstract void OnTargetSeek(AbstractRTSObject target);
    public abstract void OnMoveTo(Vector3 targetDest);
    /// <summary>
    /// Move order given as a list of points.
    /// </summary>
    public abstract void OnMoveTo(Vector3[] pathDest);
    /// <summary>
    /// Desired move terminated by another notion
    /// </summary>
    public abstract void OnStop();
    public abstract void OnIdleEnter();
    public abstract void OnIdleUpdate();
    public abstract void OnIdleExit();
    public abstract void OnDestMoveEnter();
    public abstract void OnDestMoveUpdate();
    public abstract void OnDestMoveExit();
    public abstract void OnTargetSeekEnter();
    public abstract void OnTargetSeekUpdate();
    public abstract void OnTargetSeekExit();
    public abstract void OnTargetSeekHoldEnter();
    public abstract void OnTargetSeekHoldUpdate();
    public abstract void OnTargetSeekHoldExit();
    public abstract void OnDeathEnter();
    public abstract void OnDeathUpdate();
    public abstract void OnDeathExit();
}
