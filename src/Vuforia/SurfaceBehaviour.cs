using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// This behaviour represents a Surface.
    /// It implements a specific ITrackableEventHandler that can be
    /// used to retrieve the current pose of the Surface as well as the
    /// current status (tracked or not tracked).
    /// </summary>
    public class SurfaceBehaviour : SurfaceAbstractBehaviour
    {
    }
}
