/*
 * Rotates a transform toward a look target when one is set, turning by at most mRotSeekRate
 * degrees per frame. Otherwise it faces its own direction of travel. The travel direction is only
 * resampled after the object has moved farther than mMoveUpdate from the last sample, so small
 * jitter does not turn it.
 */
using UnityEngine;

public class LookDirMove : MonoBehaviour 
{
    Transform mLookTarget;

    Transform mTransform;
    Vector3 mPosPrev = Vector3.zero;
    Vector3 mMovingDir = Vector3.zero;

    [SerializeField]
    float mMoveUpdate = 1f;

    [SerializeField]
    float mRotSeekRate = 5;

    [SerializeField]
    float mRotMoveSpd = 1;

    public Transform lookTarget { set { mLookTarget = value; } }

    void Awake()
    {
        mTransform = GetComponent<Transform>();
    }

    void Start()
    {
        mPosPrev = mTransform.position;
    }

    void LateUpdate()
    {
        Vector3 pos = mTransform.position;
        Vector3 lookDir = (mLookTarget != null) ? mLookTarget.position - pos : pos - mPosPrev;
        float difSqr = lookDir.sqrMagnitude;

        // With mMoveUpdate 1, the object must move more than 1 unit (squared distance above 1)
        // before the direction and sample point update.
        if( difSqr > (mMoveUpdate * mMoveUpdate) )
        {
            mMovingDir = lookDir;
            mPosPrev = pos;
        }

        // When pos isn't changing & lookTarget is null, try to use the previously set direction
        if (mLookTarget == null) lookDir = mMovingDir;

        // A zero direction has no look rotation, so the object keeps its current heading.
        if (lookDir == Vector3.zero) return;

        if (mLookTarget == null)
        {
            mTransform.rotation = Quaternion.Lerp(mTransform.rotation, Quaternion.LookRotation(lookDir), Time.deltaTime * mRotMoveSpd);
        }
        else
        {
            mTransform.rotation = Quaternion.RotateTowards(mTransform.rotation, Quaternion.LookRotation(lookDir), mRotSeekRate);
        }
    }
}
