/*
 * Places this object each frame a set distance along a target's forward axis, and draws that ray
 * in the editor.
 */
using UnityEngine;

public class TransformFollowForward : MonoBehaviour 
{
    [SerializeField]
    private Transform mTargetFollow;
    [SerializeField]
    private float mForwardOffset = 100;

    private Transform mTransform;

    private void Awake()
    {
        mTransform = GetComponent<Transform>();
    }

    private void LateUpdate()
    {
        // Runs in LateUpdate, after the target has moved this frame.
        mTransform.position = mTargetFollow.position + mTargetFollow.forward * mForwardOffset;
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawRay(mTargetFollow.position, mTargetFollow.forward * mForwardOffset);
    }
}
