/*
 * Supplies a random force within plus or minus mSize per axis and holds it for mChangeDur seconds
 * before drawing a new one; callers poll UpdateForce. While disabled it returns zero and its timer
 * stands still.
 */
using UnityEngine;

public class RandForce : MonoBehaviour {
    [SerializeField]
    private Vector3 mSize;
    [SerializeField]
    private float mChangeDur;

    private float mElapsedTime;
    private Vector3 mCurForce;
    private Transform mTrans;

    public Vector3 size {
        get {
            return mSize;
        }
    }
    private void Awake() {
        mTrans = GetComponent<Transform>();
    }

    public Vector3 UpdateForce() {
        if (!enabled)
            return Vector3.zero;
        // The timer starts at zero, so calls return zero until mChangeDur has passed, unless
        // mChangeDur is zero or less.
        if(mElapsedTime >= mChangeDur) {
            mCurForce = RandBox();
            mElapsedTime = 0;
        }
        else {
            mElapsedTime += Time.deltaTime;
        }

        Debug.DrawRay(mTrans.position, mCurForce.normalized * 100, Color.yellow);
        return mCurForce;
    }

    public Vector3 RandBox() {
        float randPosX = Random.Range(-mSize.x, mSize.x);
        float randPosY = Random.Range(-mSize.y, mSize.y);
        float randPosZ = Random.Range(-mSize.z, mSize.z);
        return  new Vector3(randPosX, randPosY, randPosZ);
    }
}
