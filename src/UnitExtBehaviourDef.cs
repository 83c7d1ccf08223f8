/*
 * Defence behaviour that guards the spot where the unit stood at Start. While idle or moving it
 * searches each update for a target within mPerimeterRange. When its target is destroyed it seeks
 * another, or, finding none, moves back to that start spot.
 */
using UnityEngine;

public class UnitExtBehaviourDef : UnitBaseExt {
    [SerializeField]
    private float mPerimeterRange = 500;
    private Vector3 mStartPos = Vector3.zero;
    private AbstractRTSObject mTargetSub;

    public float perimeterRange {
        get {
            return mPerimeterRange;
        }
        set {
            mPerimeterRange = value;
        }
    }

    // Use this for initialization
    void Start() {
        // Start must run after Init, since it reads the bound unit's position.
        mStartPos = mUnit.position;
    }

    public override void OnMoveTo(Vector3[] pathDest) {
    }

    public override void OnMoveTo(Vector3 targetDest) {
    }

    public override void OnStop() {
    }

    public override void OnTargetSeek(AbstractRTSObject target) {
        // Throws if target is null. Only the current target keeps the handler; the previous
        // target's handler is removed.
        if(mTargetSub != null) {
            mTargetSub.mOnDestroyPost -= OnTargetDestroyed;
        }
        target.mOnDestroyPost += OnTargetDestroyed;
        mTargetSub = target;

    }

    private void OnTargetDestroyed() {
        mTargetSub = null;
        // Example: with a perimeter of 500 and no enemy within 500 units, the unit is ordered back
        // to mStartPos.
        bool targFind = TargetFind();
        if(!targFind) {
            mUnit.MoveTo(mStartPos);
        }
    }

    public override void OnIdleEnter() {
    }

    public override void OnIdleUpdate() {
        TargetFind();
    }

    public override void OnIdleExit() {
    }

    public override void OnDestMoveEnter() {
    }

    public override void OnDestMoveUpdate() {
        TargetFind();
    }

    public override void OnDestMoveExit() {
    }

    public override void OnTargetSeekEnter() {
    }

    public override void OnTargetSeekUpdate() {
    }

    public override void OnTargetSeekExit() {
    }

    public override void OnTargetSeekHoldEnter() {
    }

    public override void OnTargetSeekHoldUpdate() {
    }

    public override void OnTargetSeekHoldExit() {
    }

    public override void OnDeathEnter() {
    }

    public override void OnDeathUpdate() {
    }

    public override void OnDeathExit() {
    }

    private bool TargetFind() {
        if(mUnit.isHpDepleted) {
            return false;
        }
        // The search is centred on the unit's current position, not the start spot, so the guarded
        // area moves with the unit.
        Transform targFind = mUnit.rangeChk.TargetFind(mPerimeterRange, mUnit.position);
        if(targFind != null) {
            AbstractRTSObject rtsObjFind = targFind.GetComponent<AbstractRTSObject>();
            mUnit.TargetSeek(rtsObjFind);
            return true;
        }
        // A unit with no hp left also gets false, so OnTargetDestroyed orders it back to the start
        // spot.
        return false;
    }
}
