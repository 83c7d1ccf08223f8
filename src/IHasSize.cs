/*
 * Lets an object expose a readable and writable two-dimensional size.
 */
using UnityEngine;

public interface IHasSize {

    Vector2 size { get; set; }
}
