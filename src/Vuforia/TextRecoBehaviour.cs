using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// A MonoBehaviour that allows the developer to interact with the TextTracker
    /// </summary>
    public class TextRecoBehaviour : TextRecoAbstractBehaviour
    {
    }
}
