// Stand-in for the Unity engine's AspectRatioFitter (UnityEngine.UI): holds the width-to-height
// ratio its element keeps.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class AspectRatioFitter : UIBehaviour
	{
		public float aspectRatio { get; set; } = 1f;
	}
}
