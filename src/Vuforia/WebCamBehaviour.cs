using UnityEngine;

namespace Vuforia
{
	/// <summary>
	/// This WebCamBehaviour component is taking care of correctly initializing WebCamTexture
    /// and Vuforia:
	///  - Accessing the WebCam
	///  - Streaming the Video Data to Vuforia
	///  - Rendering the Video
	/// </summary>
	public class WebCamBehaviour : WebCamAbstractBehaviour
	{
	}
}
