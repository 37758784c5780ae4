using System;
using com.torvinex.pangolin.config;

namespace com.torvinex.pangolin.Util
{
	/// <summary>
	/// Dates and reward tiers of a holiday config.
	/// </summary>
	public static class HolidayConfigExtensions
	{
		/// <summary>
		/// When the holiday is first shown.
		/// </summary>
		public static DateTime GetShowDate(this HolidayConfig holiday)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// When the holiday stops being shown.
		/// </summary>
		public static DateTime GetHolidayHide(this HolidayConfig holiday)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// When the holiday starts for the player with this id; the start can differ per player.
		/// </summary>
		public static DateTime GetHolidayStartFor(this HolidayConfig holiday, string clide)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// The index of the reward tier that a leaderboard rank falls in.
		/// </summary>
		public static int FindTierIndexForRank(this HolidayConfig holiday, int rank)
		{
			throw new NotImplementedException();
		}
	}
}
