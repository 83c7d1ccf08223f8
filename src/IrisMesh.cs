using UnityEngine;

/// <summary>
/// Iris transition overlay: a screen-covering ring in front of the transition camera whose hole opens
/// with the offset (0 closed, 1 fully open).
/// </summary>
[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class IrisMesh : MonoBehaviour
{
	private const int SEGMENTS = 32;

	private Camera	mCam;
	private Mesh	mMesh;
	private float	mOffset;
	private float	mRadiusMax;

	public void Init(Camera cam)
	{
		mCam = cam;
		mMesh = new Mesh();
		GetComponent<MeshFilter>().mesh = mMesh;
		OnScrnUpdate();
	}

	/// <summary>
	/// Rebuilds the ring so that, fully closed, it covers the whole screen.
	/// </summary>
	public void OnScrnUpdate()
	{
		Vector3 corner = mCam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, mCam.nearClipPlane + 0.01f));
		Vector3 centre = mCam.ScreenToWorldPoint(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, mCam.nearClipPlane + 0.01f));
		mRadiusMax = (corner - centre).magnitude;
		transform.position = centre;
		transform.rotation = mCam.transform.rotation;
		SetOffset(mOffset);
	}

	public void SetOffset(float offset)
	{
		mOffset = Mathf.Clamp01(offset);
		float inner = mRadiusMax * mOffset;
		float outer = mRadiusMax * 2f;
		Vector3[] verts = new Vector3[SEGMENTS * 2];
		int[] tris = new int[SEGMENTS * 6];
		for (int i = 0; i < SEGMENTS; ++i)
		{
			float ang = i * Mathf.PI * 2f / SEGMENTS;
			Vector3 dir = new Vector3(Mathf.Cos(ang), Mathf.Sin(ang), 0f);
			verts[i * 2] = dir * inner;
			verts[i * 2 + 1] = dir * outer;
			int nxt = (i + 1) % SEGMENTS;
			int t = i * 6;
			tris[t] = i * 2;		tris[t + 1] = i * 2 + 1;	tris[t + 2] = nxt * 2;
			tris[t + 3] = nxt * 2;	tris[t + 4] = i * 2 + 1;	tris[t + 5] = nxt * 2 + 1;
		}
		mMesh.vertices = verts;
		mMesh.triangles = tris;
		mMesh.RecalculateBounds();
	}
}
