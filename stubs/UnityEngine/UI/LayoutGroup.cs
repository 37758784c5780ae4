// Stand-in for the Unity engine's LayoutGroup (UnityEngine.UI): the base of the layouts that
// place their children; holds its padding.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class LayoutGroup : UIBehaviour
	{
		public RectOffset padding { get; set; } = new RectOffset();
	}
}
