using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// A singleton MonoBehaviour that is used for controlling Vuforia's video
    /// background rendering.
    /// </summary>
    public class VideoBackgroundManager : VideoBackgroundManagerAbstractBehaviour
    {
        static VideoBackgroundManager mInstance = null;

        public static VideoBackgroundManager Instance
        {
            get
            {
                // Lazy lookup; a destroyed instance compares equal to null, so it is searched
                // again. Null when the scene has none.
                if (mInstance == null)
                {
                    mInstance = Object.FindObjectOfType<VideoBackgroundManager>();
                }

                return mInstance;
            }
        }
    }
}
