/*
 * Turns its GameObject off once the ParticleSystem on it has nothing alive left. Update polls
 * IsAlive every frame, and deactivation also stops that polling until the object is enabled again.
 */
using UnityEngine;

/// <summary>
/// Deactivate GameObject when after finishing Particle play
/// </summary>
[RequireComponent(typeof(ParticleSystem))]
public class ParticleAutoDeactivate : MonoBehaviour
{
    //********************************************************************************
    // VARS:
    //********************************************************************************
    ParticleSystem	mParticle;

    //********************************************************************************
    // FUNCS:
    //********************************************************************************
    //--------------------------------------------------------------------------------
    void    Awake()
    {
        mParticle       = GetComponent<ParticleSystem>();
    }

    //--------------------------------------------------------------------------------
    void    Update()
    {
        // IsAlive also counts child particle systems, so the object stays active until all of them
        // are done.
        if(mParticle.IsAlive() == false)
        {
            gameObject.SetActive(false);
        }
    }
}
