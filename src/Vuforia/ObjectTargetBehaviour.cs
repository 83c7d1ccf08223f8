/*
 * Empty subclass that adds no behaviour to the object-target base class.
 */
using UnityEngine;

namespace Vuforia
{
    public class ObjectTargetBehaviour : ObjectTargetAbstractBehaviour
    {
    }
}
