// Stand-in for the Unity engine's IPointerDownHandler (UnityEngine.EventSystems): a UI element
// told when a pointer goes down on it.
namespace UnityEngine.EventSystems
{
	public interface IPointerDownHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}
}
