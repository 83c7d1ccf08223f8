/*
 * On wake, and only when Vuforia is enabled, destroys this object's MeshRenderer and a child named
 * Text if one exists.
 */
using UnityEngine;
using Vuforia;

namespace Vuforia
{
    public class TurnOffWordBehaviour : MonoBehaviour
    {
        void Awake()
        {
            if (VuforiaRuntimeUtilities.IsVuforiaEnabled())
            {
                var meshRendrer = GetComponent<MeshRenderer>();
                Object.Destroy(meshRendrer);

                // FindChild looks at direct children, so a Text object nested deeper is kept.
                var txt = transform.FindChild("Text");
                if (txt != null)
                {
                    Object.Destroy(txt.gameObject);
                }
            }
        }
    }
}
