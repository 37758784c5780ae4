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

		public override bool IsValid(IPlayerProfile profile, ShopItemTemplate shopItem)
		{
			throw new System.NotImplementedException();
		}
	}
}
