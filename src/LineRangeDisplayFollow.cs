/*
 * Keeps a range line centred just ahead of a moving root object. OnDraw stores the points the base
 * class projected. Once the object has moved past mDeltaPosUpdate since the last refresh,
 * LateUpdate projects new target points around where a quarter second of velocity will carry it,
 * then eases the drawn points toward them frame by frame.
 */
using UnityEngine;

public class LineRangeDisplayFollow : LineRangeDisplay {

    [SerializeField] IMovable mMovable = null;
    [SerializeField] float mDeltaPosUpdate = 2f;

    bool mUpdateDraw = false;
    Vector3 mPosPrev = Vector3.zero;
    Vector3[] mCurPts;
    Vector3[] mNewPts;
    
    void Awake() {
        mMovable = transform.root.GetComponent(typeof(IMovable)) as IMovable;
    }

    protected override void Start() {
        base.Start();
        mPosPrev = mTransform.position;
    }

    protected override void OnDraw(Vector3[] projectedPts) {
        mCurPts = projectedPts;
    }

    protected override void LateUpdate() {
        base.LateUpdate();

        if (mLine == null || !mLine.active)
            return;

        // Squared lengths are compared, so with mDeltaPosUpdate 2 a refresh needs more than 2
        // units of travel (distSqr above 4).
        float distSqr = (mTransform.position - mPosPrev).sqrMagnitude;

        //check if update is needed
        if (distSqr > mDeltaPosUpdate * mDeltaPosUpdate) {
            mNewPts = CirclePtProject(mTransform.position + mMovable.velocity*0.25f, mRange);
            mPosPrev = mTransform.position;
            mUpdateDraw = true;
        }
        else if (mNewPts != null && mUpdateDraw) {

            Vector3 pt0Prev = mCurPts[0];
            for (int i = 0; i < mCurPts.Length; ++i)
                mCurPts[i] = Vector3.Lerp(mCurPts[i], mNewPts[i], Time.deltaTime * mMovable.speedMax / mDeltaPosUpdate);

            // Easing ends once the first point moves less than about 0.03 units (0.001 squared) in
            // a frame.
            mUpdateDraw = (mCurPts[0] - pt0Prev).sqrMagnitude > 0.001f;
            if (mMovable.speedCur == 0)
                mNewPts = CirclePtProject(mTransform.position, mRange);

            mLine.MakeSpline(mCurPts, true);
            mLine.Draw3D();
        }
    }
}
