using System;
using UnityEngine;

namespace com.torvinex.pangolin.listing
{
	/// <summary>
	/// Snaps a scroll view to whole pages and reports the page it settles on.
	/// </summary>
	public class ScrollRectSnap : MonoBehaviour
	{
		/// <summary>
		/// Fired with the index of the new page.
		/// </summary>
		public readonly Command<int> OnPageChanged = new Command<int>();

		/// <summary>
		/// Lays the pages out again for the given page count.
		/// </summary>
		public void Refresh(int pageCount)
		{
			throw new NotImplementedException();
		}

		public void SnapTo(int page, bool immediate)
		{
			throw new NotImplementedException();
		}

		public void SnapToNext()
		{
			throw new NotImplementedException();
		}

		public void SnapToPrevious()
		{
			throw new NotImplementedException();
		}
	}
}
