/*
 * Returns the projectile pool stored at the array slot equal to the given PROJECTILES value's
 * integer.
 */
using UnityEngine;

public class ProjectileCollection : MonoBehaviour 
{
    [SerializeField]
    [EnumArrayMap(typeof(PROJECTILES))]
    private PoolProjectileBase[] mPoolProjectiles;

    public PoolProjectileBase ProjectileGet( PROJECTILES id )
    {
        return mPoolProjectiles[ (int)id ];
    }
}
