using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// This class is used to use device specific capabilities of
    /// the Structure Sensor and to convert from the SLAM world into
    /// the local coordinate system of a given target.
    /// </summary>
    public class ReconstructionFromTargetBehaviour : ReconstructionFromTargetAbstractBehaviour
    {
    }
}
