/*
 * A pool of ProjectileBase components that adds nothing to ObjectPooler.
 */
using UnityEngine;

public class PoolProjectileBase : ObjectPooler<ProjectileBase>
{

}
