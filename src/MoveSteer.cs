/*
 * Moves a value toward a goal like a steered body. Each Lerp call adds a force proportional to the
 * remaining distance to a stored velocity and caps that velocity by mSpdMax. It then steps by
 * velocity times deltaTime and damps the velocity by drag. Velocity persists between calls, so
 * each moving thing needs its own instance.
 */
using System;
using UnityEngine;

public abstract class MoveSteerAbstract
{
    [HeaderAttribute("Normalized Forces")]
    [SerializeField]
    protected float mSteer; // max force

    [SerializeField]
    protected float mDrag;

    [SerializeField]
    protected float mSpdMax = 1;

    public MoveSteerAbstract() { }

    // constructor
    public MoveSteerAbstract(float spdMax, float steerForceRatio, float drag)
    {
        mSpdMax = spdMax;
        // Steer force is a share of top speed, e.g. speed 4 and ratio 0.5 give 2.
        mSteer = mSpdMax * steerForceRatio;
        mDrag = drag;
    }
}

[Serializable]
public class MoveSteer : MoveSteerAbstract
{

    private Vector3 mVel;

    public MoveSteer()
    {
    }



    public Vector3 Lerp(Vector3 start, Vector3 dest)
    {
        Vector3 dir = dest - start;
        Vector3 force = dir * mSteer;
        mVel += force;
        Activate.Unity.Util.Vector.VectorLimit(ref mVel, mSpdMax);
        start = start + mVel * Time.deltaTime;
        mVel *= 1 - Time.deltaTime * mDrag;

        return start;
    }
}

[Serializable]
public class MoveSteerFloat : MoveSteerAbstract
{

    private float mVel;

    public MoveSteerFloat()
    {
    }



    public float Lerp(float start, float dest)
    {
        float dir = dest - start;
        float force = dir * mSteer;
        mVel += force;
        mVel = Mathf.Clamp(mVel, -mSpdMax, mSpdMax);
        start = start + mVel * Time.deltaTime;
        mVel *= 1 - Time.deltaTime * mDrag;

        return start;
    }
}
