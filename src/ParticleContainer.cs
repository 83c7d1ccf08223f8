/*
 * Spawns short-lived copies of its own GameObject. Spawn clones the whole object at the given
 * position and rotation, then schedules the clone's destruction after the primary system's
 * duration in seconds.
 */
using UnityEngine;

public class ParticleContainer : MonoBehaviour
{
    //********************************************************************************
    // PROPERTYS:
    //********************************************************************************
    public float    duration{get{return mPrimary.duration;}}


    //********************************************************************************
    // VARS:
    //********************************************************************************
    [SerializeField]ParticleSystem  mPrimary;


    //********************************************************************************
    // FUNCS:
    //********************************************************************************
    //--------------------------------------------------------------------------------
    public void Spawn(Vector3 pos, Quaternion rot)
    {
        // The clone includes this component and all children, so it can spawn further copies
        // itself.
        GameObject objTmp = Instantiate(gameObject,pos, rot);
        
        // For example, a duration of 2 removes the clone 2 seconds after spawning, whatever
        // particles are still alive.
        Destroy(objTmp, mPrimary.duration);
    }
}
