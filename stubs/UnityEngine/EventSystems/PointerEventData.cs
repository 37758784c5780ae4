// Stand-in for the Unity engine's PointerEventData (UnityEngine.EventSystems): a touch or click
// given to the UI.
namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
	}
}
