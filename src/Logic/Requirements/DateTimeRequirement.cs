using System;
using com.torvinex.pangolin.config;

namespace Logic.Requirements
{
	/// <summary>
	/// A requirement met inside a window of time, from StartDate up to EndDate.
	/// </summary>
	public class DateTimeRequirement : Requirement
	{
		public DateTime StartDate;
		public DateTime EndDate;

		/// <summary>
		/// True when the date lies in the window: the start is inside it, the end is not.
		/// </summary>
		public bool ContainsDate(DateTime date)
		{
			return date >= StartDate && date < EndDate;
		}

		/// <summary>
		/// Met while the profile's clock is inside the window, the clock the shop reads its windows
		/// by.
		/// </summary>
		public override bool IsValid(IPlayerProfile profile, ShopItemTemplate shopItem)
		{
			return ContainsDate(profile.Time.GetUtcNow());
		}
	}
}
