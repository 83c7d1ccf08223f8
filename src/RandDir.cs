/*
 * Wanders a transform around a center point, picking a new random destination every mChangeDur
 * seconds, either inside a box or inside a circle in the XY plane. FixedUpdate accelerates toward
 * the destination with a constant force and damps velocity by the drag fraction each step. It
 * lands on the destination rather than overshooting it. Gizmos draw the area and the current
 * destination in the editor.
 */
using UnityEngine;

public class RandDir : MonoBehaviour {
    public enum TYPE {
        CIRCLE,
        BOX
    }

    [SerializeField]
    private float mRadius;
    [SerializeField]
    private Vector3 mSize;
    [SerializeField]
    private Vector3 mCenter;
    [SerializeField]
    private float mChangeDur;
    [Range(0, 1)]
    [SerializeField]
    private float mDrag;
    [SerializeField]
    private float mForce;
    [SerializeField]
    private TYPE mType;

    private Transform mTrans;
    private float mElapsedTime;
    private Vector3 mCurDest;
    private Vector3 mVelCur;
    private RandDir mRandDir;

    public Transform transform {
        get {
            return mTrans;
        }
    }

    public Vector3 center {
        get {
            return mCenter;
        }
        set {
            mCenter = value;
        }
    }

    /// <summary>
    /// Toggles the enabled flag of the first RandDir on this object, found in Awake.
    /// </summary>
    public bool randDir {
        set {
            mRandDir.enabled = value;
        }
    }
    private void Awake() {
        mTrans = GetComponent<Transform>();
        mElapsedTime = mChangeDur; //guranteed change the first time
        mRandDir = GetComponent<RandDir>();
    }

    /// <summary>
    /// Moves to the center without clearing velocity or the destination.
    /// </summary>
    public void Reset() {
        mTrans.position = mCenter;
    }

    private void FixedUpdate() {
        if(mElapsedTime >= mChangeDur) {
            switch(mType) {
                case TYPE.BOX:
                    RandBox();
                    break;
                case TYPE.CIRCLE:
                    RandCircle();
                    break;
            }
            mElapsedTime = 0;
        }
        else {
            // Time is not advanced on the step that picks a new destination.
            mElapsedTime += Time.deltaTime;
        }

        // Velocity gains force times deltaTime along the direction to the destination.
        Vector3 forceDir    = (mCurDest - mTrans.position).normalized;
        Vector3 forceMove   = forceDir * mForce * Time.deltaTime;
        mVelCur            += forceMove;

        // The step's position uses velocity before drag; drag then removes that fraction, e.g.
        // drag 0.1 keeps 90 percent for the next step.
        Vector3 expectedPos = mTrans.position + mVelCur * Time.deltaTime;
        mVelCur            -= mVelCur * mDrag;

        Vector3 destDelta   = mCurDest - mTrans.position;
        Vector3 forceDelta  = expectedPos - mTrans.position;
        // If this step would travel at least the remaining distance, the transform lands exactly
        // on the destination; velocity is kept.
        if(forceDelta.sqrMagnitude >= destDelta.sqrMagnitude) {
            mTrans.position = mCurDest;
        }
        else {
            mTrans.position = expectedPos;
        }
    }

    private void RandCircle() {
        // The integer Range excludes 360, so the angle is a whole degree from 0 to 359; distance
        // is at least 10 percent of the radius.
        float randAngleRad   = Random.Range(0, 360) * Mathf.Deg2Rad;
        float randDist       = Random.Range(mRadius * 0.1f, mRadius);
        float randPosX       = randDist * Mathf.Cos(randAngleRad);
        float randPosY       = randDist * Mathf.Sin(randAngleRad);
        mCurDest             = mCenter + new Vector3(randPosX, randPosY, 0);
    }

    private void RandBox() {
        // Offsets run from minus to plus the size on each axis.
        float randPosX  = Random.Range(-mSize.x, mSize.x);
        float randPosY  = Random.Range(-mSize.y, mSize.y);
        float randPosZ  = Random.Range(-mSize.z, mSize.z);
        mCurDest        = mCenter + new Vector3(randPosX, randPosY, randPosZ);
    }

    private void OnDrawGizmos() {
        Gizmos.color = Color.green;
        switch(mType) {
            case TYPE.BOX:
                Gizmos.DrawWireCube(mCenter, mSize);
                break;
            case TYPE.CIRCLE:
                Gizmos.DrawWireSphere(mCenter, mRadius);
                break;
        }
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(mCurDest, 2);
    }
}
