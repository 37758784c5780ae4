// Stand-in for the Unity engine's ScrollRect (UnityEngine.UI): a scroll view that holds its
// settings and scroll position.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour
	{
		public RectTransform content { get; set; }
		public RectTransform viewport { get; set; }
		public bool vertical { get; set; } = true;
		public bool horizontal { get; set; } = true;

		/// <summary>The horizontal scroll position, 0 at the left and 1 at the right.</summary>
		public float horizontalNormalizedPosition { get; set; }

		/// <summary>The vertical scroll position, 0 at the bottom and 1 at the top.</summary>
		public float verticalNormalizedPosition { get; set; } = 1f;

		public Vector2 velocity { get; set; }
	}
}
