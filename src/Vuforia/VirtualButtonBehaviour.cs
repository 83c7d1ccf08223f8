using UnityEngine;

namespace Vuforia
{
	/// <summary>
	/// A MonoBehaviour that implements the Virtual Button Concept
	/// </summary>
	public class VirtualButtonBehaviour : VirtualButtonAbstractBehaviour
	{
	}
}
