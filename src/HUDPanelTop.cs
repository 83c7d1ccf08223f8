/*
 * At Start, sizes the child layout container to the tk2d camera's screen extents with the height
 * forced to 0.18, then sets its local position to z -0.01.
 */
using UnityEngine;

public class HUDPanelTop : MonoBehaviour
{
	tk2dUILayoutContainerSizer mSizer;

		#region PUBLIC - Unity methods
	void Start()
	{
		mSizer = GetComponentInChildren<tk2dUILayoutContainerSizer>();
	
		Rect bounds = tk2dCamera.Instance.ScreenExtents;
		// Setting height keeps the Rect's y minimum, so the strip spans 0.18 units up from the
		// extents' y minimum.
		bounds.height = 0.18f;
		mSizer.SetBounds(bounds.min,bounds.max);

		mSizer.transform.localPosition = new Vector3(0f, 0f, -0.01f);
	}
		#endregion
}
