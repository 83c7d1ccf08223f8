/*
 * Empty subclass of the keep-alive base that requires a VuforiaBehaviour on the same GameObject.
 */
using UnityEngine;

namespace Vuforia
{
    [RequireComponent(typeof(VuforiaBehaviour))]
    public class KeepAliveBehaviour : KeepAliveAbstractBehaviour
    {
    }
}
