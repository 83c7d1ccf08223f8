/*
 * Attack behaviour that keeps a unit hunting: while idle, when its target is destroyed, or when a
 * move is done, it calls the range checker's TargetFind with 3000 around the unit and orders a
 * seek. Without a pass limit a move is done within RADIUS of the destination. Once
 * TURNING_PASS_COUNT has set a limit, a move is done after that many ON_TURNING_PASS messages, and
 * the unit can then refuse the search through ON_FIND_NEW_TARGET_AFTER_PASS. A destroy handler is
 * kept on at most one target at a time.
 */
using Activate.Unity.Util;
using UnityEngine;

public class UnitExtBehaviourAtk : UnitBaseExt {
    private const int RADIUS = 200;
    private Vector3 mCurDest;
    private int mPassesMax;
    private int mPassesCur;
    private AbstractRTSObject mTargetSub;

    public override void OnMoveTo(Vector3[] pathDest) {
    }

    public override void OnMoveTo(Vector3 targetDest) {
        // A plain move order drops any target lock and the old target's destroy handler.
        mUnit.rangeChk.targetLock = null;
        if(mTargetSub != null) {
            mTargetSub.mOnDestroyPost -= OnTargetDestroyed;
            mTargetSub = null;
        }
        mCurDest = targetDest;
    }

    public override void OnTargetSeek(AbstractRTSObject target) {
        if(target == null) {
            return;
        }
        mUnit.rangeChk.targetLock = target.transform;
        // Only the current target keeps the handler; the previous target's handler is removed.
        if(mTargetSub != null) {
            mTargetSub.mOnDestroyPost -= OnTargetDestroyed;
        }
        target.mOnDestroyPost += OnTargetDestroyed;
        mTargetSub = target;
        mCurDest = Vector3.zero;
    }

    public override void OnStop() {
    }

    private void OnTargetDestroyed() {
        mTargetSub = null;
        TargetFind();
    }

    private void TargetFind() {
        // A unit with no hp left starts no seek.
        if(mUnit.isHpDepleted) {
            return;
        }
        Transform targFind = mUnit.rangeChk.TargetFind(3000, mUnit.position);
        if(targFind != null) {
            AbstractRTSObject rtsObjFind = targFind.GetComponent<AbstractRTSObject>();
            mUnit.TargetSeek(rtsObjFind);
            // A new target restarts the pass count.
            mPassesCur = 0;
        }
    }

    public override object OnProcessMsg(RTS_ENTITY_MSG msg, params object[] param) {
        switch(msg) {
            case RTS_ENTITY_MSG.ON_TURNING_PASS: {
                mPassesCur++;
                break;
            }
            case RTS_ENTITY_MSG.TURNING_PASS_COUNT: {
                mPassesMax = (int)param[0];
                break;
            }
        }

        
        return null;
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
        Vector3 pos = mUnit.position;
        Vector3 dest = mCurDest;
        dest.y = pos.y;
        if(mPassesMax == 0) {
            // Without a pass limit, coming within 200 units of the destination, measured at the
            // unit's own height, starts the search.
            if(Vector.WithinRadius(pos, dest, RADIUS)) {
                TargetFind();
            }
        }
        else if(mPassesCur >= mPassesMax){
            bool targFind = true;
            object metaObj = mUnit.ProcessMsg(RTS_ENTITY_MSG.ON_FIND_NEW_TARGET_AFTER_PASS);
            // A null reply from the unit means no objection, so the search goes ahead; a bomber,
            // for one, replies false while still in range of its destination.
            if(metaObj != null) {
                targFind = (bool)metaObj;
            }
            if(targFind) {
                TargetFind();
            }
        }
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
}
