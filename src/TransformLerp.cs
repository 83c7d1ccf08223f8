/*
 * Animates this object's position, rotation or both toward a target over mDur seconds, with
 * progress shaped by an animation curve. Each setter records which channels to drive in a bit mask
 * and what the target is, then Begin restarts one coroutine that captures the start pose. OnLerpCb
 * applies the curve value to each masked channel on every step and raises the progress and done
 * events.
 */
using UnityEngine;
using System;
using Activate.Unity.Util;

public class TransformLerp : MonoBehaviour {
    
    enum TYPE : int {
        NONE = 0,
        POS = 1,
        ROT = 2,
    }

    [SerializeField]
	float mDur = 2;
	
	[SerializeField]
	AnimationCurve mAnimCurve;

	Transform mTrans;
	public Transform transform { get { return mTrans; } }
	
    public event System.Action<float> OnLerp;
    public event System.Action OnLerpDone;

    Vector3 mDelta;

	Quaternion mDestRot;

    /// <summary>
    /// Bit mask with bit 1 for position (value 2) and bit 2 for rotation (value 4); each setter
    /// overwrites it, so a later call drops channels set by an earlier one.
    /// </summary>
    int mMaskType;

    Coroutine mRoutine;

	void Awake() {
		mTrans = GetComponent<Transform>();
	}

	public void RotSet(Vector3 destRot) {
		mMaskType = 1 << (int)TYPE.ROT;
		mDestRot =  Quaternion.Euler(destRot);
        Begin();
    }

    public void DestSet(Vector3 destPos) {
        mMaskType = 1 << (int)TYPE.POS;
        // The move is stored as an offset from the current position, so the curve value scales it:
        // 0.5 gives the midpoint.
        mDelta = destPos - mTrans.position;
        Begin();
    }

    public void DestRotSet(Vector3 destPos, Vector3 destRot) {
        mMaskType = (1 << (int)TYPE.POS) | (1 << (int)TYPE.ROT);
        mDelta = destPos - mTrans.position;
		mDestRot =  Quaternion.Euler(destRot);
        Begin();
    }

    void Begin() {
        float invDur = 1f / mDur;
        // A running lerp is stopped before the new one starts, so the old routine stops calling
        // back and never raises its done event.
        if(mRoutine != null) { StopCoroutine(mRoutine); }
        // The start position and rotation are captured here, so the motion is measured from the
        // pose at the time of the call.
        mRoutine = StartCoroutine(UtilCoroutine.ExecuteWithDuration(mDur, this.OnLerpCb, new object[]{invDur, mTrans.position, mTrans.rotation}));
    }

    void OnLerpCb(float curT, bool isDone, object[] param) {
        float invDur = (float)param[0];
        Vector3 startPos = (Vector3)param[1];
		Quaternion startRot = (Quaternion)param[2];
        
        // curT*invDur maps elapsed time to 0..1 for the curve.
        float evalT = mAnimCurve.Evaluate(curT * invDur);
		
		int posCode = 1 << (int)TYPE.POS;
		if( (mMaskType &posCode) == posCode ) {
			// Curve values above 1 or below 0 overshoot past either end, because the offset is
			// scaled with no clamp.
			mTrans.position = startPos + evalT * mDelta;
		}
		
		int rotCode = 1 << (int)TYPE.ROT;
		if( (mMaskType &rotCode) == rotCode ) {
			// Quaternion.Slerp clamps its factor to 0..1, so unlike position, rotation does not
			// overshoot.
			mTrans.rotation = Quaternion.Slerp(startRot, mDestRot, evalT);			
		}

        if(OnLerp != null) { OnLerp(evalT); }
		if(isDone && OnLerpDone != null) { OnLerpDone(); }
    }
}
