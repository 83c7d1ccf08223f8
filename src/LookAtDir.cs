/*
 * Turns a transform each frame so that a chosen local axis points at a world position, easing with
 * a slerp. A zero target means no target, so the transform turns toward the forward direction
 * captured in Awake. The axis option can flatten the direction on a world axis before the rotation
 * is built.
 */
using UnityEngine;

//  http://wiki.unity3d.com/index.php/LookAtTarget (non optimal solution)
// Quaternion.LookRotation allow us to orient forward into the same forwardDir as that (needs to be in zero rotation, aka "identity") of the object, then we match rotation offset
// http://docs.unity3d.com/ScriptReference/Quaternion.LookRotation.html (first example)

public class LookAtDir : MonoBehaviour 
{
    public enum AXIS { BOTH, HORIZONTAL_ONLY, VERTICAL_ONLY }

    [SerializeField]
    [Tooltip("If not specified, will use component attached transform")]
    Transform mTransform;
    
    [SerializeField]
    Vector3 mTarget;

    [SerializeField]
    AXIS mAxis;

    [SerializeField]
    [Tooltip("The local desired axis where it will be use to look at. This direction must match world-z/forward during initial setup.")]
    Vector3 mDesiredForwardDir = Vector3.forward;

    [SerializeField]
    float mLerpSpd = 5;

    Vector3 mForwardDir = Vector3.forward;
    Quaternion mOriRot = Quaternion.identity;
    
    //
    // Shorthand properties
    //

    public Vector3 target { set { mTarget = value; } }
    
    //
    // MonoBehavior Interface
    //

    void Awake()
    {
        if (mTransform == null)
        {
            mTransform = GetComponent<Transform>();
        }

        // Give the forwardDir a magnitude of 100
        Vector3 fwd = mTransform.TransformDirection(mDesiredForwardDir);
        // The forward direction is stored in world space at 100 times its length. It only serves
        // as a direction, so the scale does not change the rotation.
        mForwardDir = fwd * 100f;
        mOriRot = mTransform.rotation;
    }
    
    void Update()
    {
        Vector3 targetDir = TargetDirEval();
                
        // LookRotation aims world forward at the target. FromToRotation then corrects whatever
        // direction the chosen local axis ends up facing, so that axis itself lines up with the
        // target.
        Quaternion lookRotation = Quaternion.LookRotation(targetDir) * mOriRot;
        Vector3 rotatedDirection = lookRotation * (mDesiredForwardDir);
        Quaternion rotationDiff = Quaternion.FromToRotation(rotatedDirection, targetDir);
        Quaternion targetRotation = rotationDiff * lookRotation;

        mTransform.rotation = Quaternion.Slerp(mTransform.rotation, targetRotation, Time.smoothDeltaTime * mLerpSpd);
    }

    Vector3 TargetDirEval()
    {
        Vector3 targetDir = mTarget - mTransform.position;
        // A target exactly at the world origin is treated as unset and cannot be looked at.
        if (mTarget == Vector3.zero)
        {
            targetDir = mForwardDir;
        }
            
        switch (mAxis)
        {
            case AXIS.HORIZONTAL_ONLY:
                // Zeroing y keeps the turn level. VERTICAL_ONLY instead zeroes x, so it still
                // allows movement along world z.
                targetDir.y = 0;
                break;

            case AXIS.VERTICAL_ONLY:
                targetDir.x = 0;
                break;
        }

        return targetDir;
    }

    public void ForwardDirUpdate()
    {
        mForwardDir = mTransform.TransformDirection(mDesiredForwardDir) * 100f;
    }
}
