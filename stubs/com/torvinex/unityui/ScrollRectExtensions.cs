// Stand-in for the maker's SAUI scroll helpers (com.torvinex.unityui): where a vertical scroll
// view must stand to show an item at its top.
using UnityEngine;
using UnityEngine.UI;

namespace com.torvinex.unityui
{
	public static class ScrollRectExtensions
	{
		/// <summary>
		/// The verticalNormalizedPosition (1 at the top, 0 at the bottom) that brings the item's top
		/// edge to the top of the viewport, clamped to what the content can scroll.
		/// </summary>
		public static float GetNormalizedVerticalScrollPositionFor(this ScrollRect scrollRect, RectTransform item)
		{
			RectTransform content = scrollRect.content;
			RectTransform viewport = scrollRect.viewport != null ? scrollRect.viewport : scrollRect.transform as RectTransform;
			float scrollable = content.rect.height - viewport.rect.height;
			if (scrollable <= 0f)
			{
				return 1f;
			}
			float itemTop = content.InverseTransformPoint(item.position).y + item.rect.y + item.rect.height;
			float fromTop = content.rect.y + content.rect.height - itemTop;
			return Mathf.Clamp01(1f - fromTop / scrollable);
		}
	}
}
