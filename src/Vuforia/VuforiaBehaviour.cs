/*
 * Picks a platform-specific player before the engine base class wakes, and gives access to a
 * shared instance that is found on first use.
 */
using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// A component that represents the Vuforia Engine.
    /// Add this behaviour to ARCamera to access the Vuforia Engine API.
    /// </summary>
    public class VuforiaBehaviour : VuforiaAbstractBehaviour
    {
        /// <summary>
        /// Cache behind Instance, filled on first access.
        /// </summary>
        static VuforiaBehaviour mVuforiaBehaviour = null;

        protected override void Awake()
        {
            // The null player is kept when no branch matches, and Android and iPhone are tested
            // before play mode, so on those devices they win.
            IUnityPlayer player = new NullUnityPlayer();
            if (Application.platform == RuntimePlatform.Android)
            {
                player = new AndroidUnityPlayer();
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                player = new IOSUnityPlayer();
            }
            else if (VuforiaRuntimeUtilities.IsPlayMode())
            {
                player = new PlayModeUnityPlayer();
            }
            else if (VuforiaRuntimeUtilities.IsWSARuntime())
            {
                player = new WSAUnityPlayer();
            }

            // The player and the factory starter are attached before base.Awake runs, so both are
            // in place for the base class startup.
            SetUnityPlayerImplementation(player);

            gameObject.AddComponent<ComponentFactoryStarterBehaviour>();
            base.Awake();
        }

        public static VuforiaBehaviour Instance
        {
            get
            {
                // The scene search runs again whenever the cached reference compares equal to
                // null, and this includes after the found object is destroyed.
                if (mVuforiaBehaviour == null)
                {
                    mVuforiaBehaviour = Object.FindObjectOfType<VuforiaBehaviour>();
                }

                return mVuforiaBehaviour;
            }
        }
    }
}
