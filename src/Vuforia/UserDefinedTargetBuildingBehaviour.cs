using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// This behaviour represents the user defined target builder.
    /// </summary>
    /// <remarks>
    /// This behaviour provides relevant information about the current frame quality,
    /// start the building process, and provides a hook for the TrackableSource
    /// when it has been acquired.
    /// </remarks>
    public class UserDefinedTargetBuildingBehaviour : UserDefinedTargetBuildingAbstractBehaviour
    {
    }
}
