using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace com.torvinex.pangolin.listing
{
	/// <summary>
	/// Snaps a horizontal scroll view to whole pages and reports the page it settles on.
	/// </summary>
	public class ScrollRectSnap : MonoBehaviour
	{
		public ScrollRect ScrollRect;

		/// <summary>
		/// Seconds a snap that is not immediate takes.
		/// </summary>
		public float SnapDuration = 0.25f;

		/// <summary>
		/// Fired with the index of the new page.
		/// </summary>
		public readonly Command<int> OnPageChanged = new Command<int>();

		private int pageCount;
		private Tweener snapTween;

		public int CurrentPage { get; private set; }

		/// <summary>
		/// Lays the pages out again for the given page count.
		/// </summary>
		public void Refresh(int pageCount)
		{
			this.pageCount = pageCount;
			CurrentPage = Mathf.Clamp(CurrentPage, 0, Mathf.Max(0, pageCount - 1));
			ScrollRect.horizontalNormalizedPosition = PagePosition(CurrentPage);
		}

		/// <summary>
		/// Scrolls to the page (kept within the pages) and reports it once the scroll gets there.
		/// </summary>
		public void SnapTo(int page, bool immediate)
		{
			page = Mathf.Clamp(page, 0, Mathf.Max(0, pageCount - 1));
			if (snapTween != null)
			{
				snapTween.Kill();
				snapTween = null;
			}

			float target = PagePosition(page);
			if (immediate)
			{
				ScrollRect.horizontalNormalizedPosition = target;
				SetPage(page);
			}
			else
			{
				snapTween = DOTween.To(() => ScrollRect.horizontalNormalizedPosition, x => ScrollRect.horizontalNormalizedPosition = x, target, SnapDuration);
				snapTween.OnComplete(() =>
				{
					snapTween = null;
					SetPage(page);
				});
			}
		}

		public void SnapToNext()
		{
			SnapTo(CurrentPage + 1, false);
		}

		public void SnapToPrevious()
		{
			SnapTo(CurrentPage - 1, false);
		}

		private void SetPage(int page)
		{
			if (page != CurrentPage)
			{
				CurrentPage = page;
				OnPageChanged.Fire(page);
			}
		}

		private float PagePosition(int page)
		{
			return pageCount > 1 ? (float)page / (pageCount - 1) : 0f;
		}

		private void OnDestroy()
		{
			if (snapTween != null)
			{
				snapTween.Kill();
			}
		}
	}
}
