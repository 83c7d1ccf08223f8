/*
 * Lists projectile kinds numbered from zero, and lets a pooled component hold a reference to its
 * ObjectPooler.
 */
using UnityEngine;

public enum PROJECTILES
{
    BULLET_TRACER = 0,
    BULLET_TRACER_LONG,
    BULLET,
    BOMB,
    MISSLE_IHAWK,
    MISSLE_SPYDER,
    MISSLE_HOMING,
    MISSLE_HOMING_SMALL,
}

internal interface IPooledObject<T> where T : Component {

    ObjectPooler<T> pooler { get; set; }
}
