using UnityEngine;

/// <summary>
/// One baked mesh animation: a mesh per frame, played at mFps, with an optional reference
/// transform per frame (a node that follows the animation, e.g. where to attach an effect).
/// </summary>
public class AnimMeshAsset : ScriptableObject
{
	[SerializeField]
	private Mesh[] mFrames;
	[SerializeField]
	private TransformHolder[] mNodeRefs;
	[SerializeField]
	private float mFps = 30;

	public Mesh[] frames{ get { return mFrames; } }
	public TransformHolder[] nodeRefs{ get { return mNodeRefs; } }
	public float fps{ get { return mFps; } }
}
