// Stand-in for the Vuforia SDK's other *AbstractBehaviour bases, WireframeBehaviour and ComponentFactoryStarterBehaviour: plain components (the target kinds are trackables).
using UnityEngine;

namespace Vuforia
{
	public class MarkerAbstractBehaviour : TrackableBehaviour { }
	public class MultiTargetAbstractBehaviour : TrackableBehaviour { }
	public class ObjectTargetAbstractBehaviour : TrackableBehaviour { }
	public class VuMarkAbstractBehaviour : TrackableBehaviour { }
	public class WordAbstractBehaviour : TrackableBehaviour { }
	public class PropAbstractBehaviour : TrackableBehaviour { }
	public class SurfaceAbstractBehaviour : TrackableBehaviour { }

	public class MaskOutAbstractBehaviour : MonoBehaviour
	{
		public Material maskMaterial;
	}

	public class KeepAliveAbstractBehaviour : MonoBehaviour { }
	public class ReconstructionAbstractBehaviour : MonoBehaviour { }
	public class ReconstructionFromTargetAbstractBehaviour : MonoBehaviour { }
	public class SmartTerrainTrackerAbstractBehaviour : MonoBehaviour { }
	public class TextRecoAbstractBehaviour : MonoBehaviour { }
	/// <summary>
	/// Empty in this stub; Vuforia's TurnOffAbstractBehaviour removes its object's mesh renderer
	/// and mesh filter when the app runs, hiding the editor preview.
	/// </summary>
	public class TurnOffAbstractBehaviour : MonoBehaviour { }
	public class UserDefinedTargetBuildingAbstractBehaviour : MonoBehaviour { }
	public class VideoBackgroundAbstractBehaviour : MonoBehaviour { }
	public class VideoBackgroundManagerAbstractBehaviour : MonoBehaviour { }
	public class VirtualButtonAbstractBehaviour : MonoBehaviour { }
	public class WebCamAbstractBehaviour : MonoBehaviour { }
	public class WireframeBehaviour : MonoBehaviour { }
	public class ComponentFactoryStarterBehaviour : MonoBehaviour { }
}
