using UnityEngine;

namespace Vuforia
{
	/// <summary>
	/// Removes the mesh renderer and mesh filter of the current GameObject
	/// when Vuforia is enabled.
	/// </summary>
	public class TurnOffBehaviour : TurnOffAbstractBehaviour
	{
        void Awake()
        {
            // Without Vuforia running, the mesh is left in place and stays visible.
            if (VuforiaRuntimeUtilities.IsVuforiaEnabled())
            {
                var renderer = GetComponent<MeshRenderer>();
                // Destroy is deferred to the end of the frame.
                Object.Destroy(renderer);

                var filter = GetComponent<MeshFilter>();
                Object.Destroy(filter);
            }
        }
	}
}
