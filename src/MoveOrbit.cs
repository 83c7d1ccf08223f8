/*
 * Places the object on a circle around mCenterPos in its parent's space, in edit mode as well, by
 * rotating the radius vector about z by the negative angle. Each property setter moves the
 * transform at once; PosCalc returns the position for any angle without moving anything.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MoveOrbit : MonoBehaviour
{
    [SerializeField]
    float mAngle;
    [SerializeField]
    Vector3 mCenterPos = Vector3.zero;
    [SerializeField]
    Vector3 mRadius = new Vector3(0, 2.5f, 0);

    public Vector3 radius
    {
        get { return mRadius; }
        set
        {
            mRadius = value;
            PosSync();
        }
    }

    public Vector3 centerPos
    {
        get { return mCenterPos; }
        set
        {
            mCenterPos = value;
            PosSync();
        }
    }

    public float angle
    {
        get { return mAngle; }
        set
        {
            mAngle = value; PosSync();
        }
    }

    void PosSync()
    {
        Quaternion rotq = Quaternion.identity;
        // For example, angle 90 with radius (0, 2.5, 0) gives the center plus (2.5, 0, 0), a
        // clockwise step when viewed from negative z.
        rotq.eulerAngles = new Vector3(0, 0, -mAngle);
        transform.localPosition = mCenterPos + rotq * mRadius;
    }

    public Vector3 PosCalc(float angle)
    {
        Quaternion rotq = Quaternion.identity;
        rotq.eulerAngles = new Vector3(0, 0, -angle);
        return mCenterPos + rotq * mRadius;
    }
}
