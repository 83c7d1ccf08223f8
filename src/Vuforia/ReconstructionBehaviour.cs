using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// This class is used to use device specific capabilities of the Structure Sensor.
    /// </summary>
    public class ReconstructionBehaviour : ReconstructionAbstractBehaviour
    {
    }
}
