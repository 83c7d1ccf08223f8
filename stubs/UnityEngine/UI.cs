// Stand-in for Unity's UI components (UnityEngine.UI): a Text label holding its string; nothing is drawn.
namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text { get; set; } = "";
	}
}
