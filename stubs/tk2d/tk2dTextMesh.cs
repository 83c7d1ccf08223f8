// Stand-in for 2D Toolkit's tk2dTextMesh: holds its text and colour; nothing is drawn, bounds are estimated.
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dTextMesh : MonoBehaviour
{
	// Nominal glyph box in local units (pixels with the stand-in tk2dCamera); there is no font to measure.
	public const float LINE_HEIGHT = 32f;
	public const float GLYPH_WIDTH = 16f;

	[SerializeField] string mText = "";
	[SerializeField] Color mColor = Color.white;

	public string text { get { return mText; } set { mText = value ?? ""; } }
	public Color color { get { return mColor; } set { mColor = value; } }

	// Mesh building: nothing to build, the text is already held.
	public void ForceBuild() { }
	public void Commit() { }

	// Local bounds of the string laid out from the top-left corner: widest line by line count.
	public Bounds GetEstimatedMeshBoundsForString(string str)
	{
		string[] lines = (str ?? "").Split('\n');
		int widest = 0;
		foreach (string l in lines)
			widest = Mathf.Max(widest, l.Length);
		Vector3 size = new Vector3(widest * GLYPH_WIDTH, lines.Length * LINE_HEIGHT, 0f);
		return new Bounds(new Vector3(size.x * 0.5f, -size.y * 0.5f, 0f), size);
	}
}
