using UnityEngine;

/// <summary>
/// Plays an AnimMeshAsset: the frame follows the time given to FrameUpdate, and after the last
/// frame it loops back to loopStartFrame, so the frames before it play only once.
/// </summary>
public class AnimMesh
{
	AnimMeshAsset mAsset;
	float mTime = 0;
	int mFrameCur = 0;

	public AnimMesh(AnimMeshAsset asset)
	{
		mAsset = asset;
	}

	int frameCount
	{
		get { return (mAsset == null || mAsset.frames == null) ? 0 : mAsset.frames.Length; }
	}

	/// <summary>Mesh of the current frame; null when the asset has no frames.</summary>
	public Mesh meshCur
	{
		get { return frameCount == 0 ? null : mAsset.frames[mFrameCur]; }
	}

	/// <summary>Reference node of the current frame; null when the asset has none for it.</summary>
	public TransformHolder nodeRefCur
	{
		get
		{
			TransformHolder[] nodes = mAsset == null ? null : mAsset.nodeRefs;
			return (nodes == null || mFrameCur >= nodes.Length) ? null : nodes[mFrameCur];
		}
	}

	public void Reset()
	{
		mTime = 0;
		mFrameCur = 0;
	}

	/// <summary>
	/// Advances by dt seconds; true when the frame changed, so the caller reassigns meshCur only
	/// then. For example 10 frames at 10 fps with loopStartFrame 4: at 1.2 s the frame is
	/// 4 + (12 - 10) % 6 = 6.
	/// </summary>
	public bool FrameUpdate(float dt, int loopStartFrame)
	{
		int count = frameCount;
		if (count == 0 || mAsset.fps <= 0)
			return false;

		mTime += dt;
		int frame = (int)(mTime * mAsset.fps);
		if (frame >= count)
		{
			int loopStart = Mathf.Clamp(loopStartFrame, 0, count - 1);
			int loopLen = count - loopStart;
			frame = loopStart + (frame - count) % loopLen;
			// Keeps the time within one pass so it does not grow without bound.
			mTime = frame / mAsset.fps;
		}

		if (frame == mFrameCur)
			return false;

		mFrameCur = frame;
		return true;
	}
}
