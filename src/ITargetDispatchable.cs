/*
 * Exposes a readable and writable position for objects of this kind.
 */
using UnityEngine;

public interface ITargetDispatchable {

    Vector3 position { get; set; }
}
