using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// A behaviour that is attached to a Unity Camera to turn it into an
    /// AR camera that is rendering the camera feed as its background.
    /// </summary>
    [RequireComponent(typeof(Camera))]
    public class VideoBackgroundBehaviour : VideoBackgroundAbstractBehaviour
    {
    }
}
