// Stand-in for the Unity engine's Selectable (UnityEngine.UI): the base of the UI controls.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
	}
}
