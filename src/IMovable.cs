/*
 * Describes a moving object with a transform, position, velocity and speed limits, plus an event
 * that passes the object itself.
 */
using System;
using UnityEngine;

public interface IMovable {
    
    event Action < IMovable > OnMoved;

    Transform transform { get; }

    Vector3 position { get; set; }
    Vector3 velocity { get; set; }

    float speedCur { get; set; }
    float speedMax { get; set; }
}
