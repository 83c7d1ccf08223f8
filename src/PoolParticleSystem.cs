/*
 * A pool of ParticleSystem components that adds nothing to ObjectPooler.
 */
using UnityEngine;

public class PoolParticleSystem : ObjectPooler<ParticleSystem>
{

}
