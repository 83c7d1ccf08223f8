// Stand-in for 2D Toolkit's tk2dUILayout, tk2dUILayoutContainer and tk2dUILayoutContainerSizer: each holds its layout
// bounds (local min and max corners); nothing is laid out or drawn.
using UnityEngine;

public class tk2dUILayout : MonoBehaviour
{
	[SerializeField] Vector3 bMin = new Vector3(0f, -1f, 0f);
	[SerializeField] Vector3 bMax = new Vector3(1f, 0f, 0f);

	public Vector3 GetMinBounds() { return bMin; }
	public Vector3 GetMaxBounds() { return bMax; }

	public void SetBounds(Vector3 pMin, Vector3 pMax)
	{
		bMin = pMin;
		bMax = pMax;
	}
}

public class tk2dUILayoutContainer : tk2dUILayout { }

public class tk2dUILayoutContainerSizer : tk2dUILayoutContainer { }
