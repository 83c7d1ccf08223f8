using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// A MonoBehaviour that represents a VuMark.
    /// It implements a specific ITrackableEventHandler that can be
    /// used to retrieve the current pose of the VuMark as well as the
    /// current status (tracked or not tracked).
    /// It also contains the id that identifies the current VuMark and
    /// the instance id that identifies a VuMark instance.
    /// </summary>
    public class VuMarkBehaviour : VuMarkAbstractBehaviour
    {
    }
}
