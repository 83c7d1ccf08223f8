using UnityEngine;

/// <summary>
/// Speech bubble: shows one speech and sizes its background around the text.
/// </summary>
public class DialogBubble : MonoBehaviour {
	[SerializeField]
	private tk2dTextMesh mLblContent;

	[SerializeField]
	private tk2dSlicedSprite mBg;

	/// <summary>
	/// Space left around the text on each side, in the background's texels.
	/// </summary>
	[SerializeField]
	private Vector2 mPadding = new Vector2(20f, 20f);

	//================================
	public void ContentSet(string content) {
		mLblContent.text = content;
		mLblContent.ForceBuild();

		Vector3 size = mLblContent.GetEstimatedMeshBoundsForString(content).size;
		mBg.dimensions = new Vector2(size.x + (mPadding.x * 2f), size.y + (mPadding.y * 2f));
	}
}
