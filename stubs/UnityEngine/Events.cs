// Stand-in for Unity's event types (UnityEngine.Events): src only names the namespace, so it holds the plain callback type.
namespace UnityEngine.Events
{
	public delegate void UnityAction();
}
