using System;
using com.torvinex.pangolin.config;

namespace com.torvinex.pangolin.Util
{
	/// <summary>
	/// Dates and reward tiers of a holiday config. A holiday is shown from its show date, opens
	/// registration after timings.visibleDuration, starts for each player within timings.startSpread
	/// after registration closes, runs timings.leaderboardDuration, then gives its results after
	/// timings.leaderboardStabilization and is hidden timings.resultsDuration later.
	/// </summary>
	public static class HolidayConfigExtensions
	{
		/// <summary>
		/// When the holiday is first shown.
		/// </summary>
		public static DateTime GetShowDate(this HolidayConfig holiday)
		{
			return DateUtils.UnixMsToDateTime(holiday.showDateMsecs);
		}

		/// <summary>
		/// When registration opens.
		/// </summary>
		public static DateTime GetRegistrationOpen(this HolidayConfig holiday)
		{
			return holiday.GetShowDate() + holiday.timings.visibleDuration;
		}

		/// <summary>
		/// When registration closes: the earliest start.
		/// </summary>
		public static DateTime GetRegistrationClose(this HolidayConfig holiday)
		{
			return holiday.GetRegistrationOpen() + holiday.timings.registrationDuration;
		}

		/// <summary>
		/// When the holiday stops being shown.
		/// </summary>
		public static DateTime GetHolidayHide(this HolidayConfig holiday)
		{
			HolidayTimings timings = holiday.timings;
			return holiday.GetRegistrationClose() + timings.startSpread + timings.leaderboardDuration +
			       timings.leaderboardStabilization + timings.resultsDuration;
		}

		/// <summary>
		/// When the holiday starts for the player with this id; the start can differ per player:
		/// it is spread over timings.startSpread by a stable hash of the id.
		/// </summary>
		public static DateTime GetHolidayStartFor(this HolidayConfig holiday, string clide)
		{
			long spreadTicks = holiday.timings.startSpread.Ticks;
			long offset = 0;
			if (spreadTicks > 0 && !string.IsNullOrEmpty(clide))
			{
				uint hash = 2166136261;
				foreach (char c in clide)
				{
					hash = (hash ^ c) * 16777619;
				}
				offset = (long)(hash % (ulong)spreadTicks);
			}
			return holiday.GetRegistrationClose() + TimeSpan.FromTicks(offset);
		}

		/// <summary>
		/// The index of the reward tier that a leaderboard rank falls in; -1 when none.
		/// </summary>
		public static int FindTierIndexForRank(this HolidayConfig holiday, int rank)
		{
			HolidayRewardTier[] tiers = holiday.mechanics != null ? holiday.mechanics.rewardTiers : null;
			for (int i = 0; tiers != null && i < tiers.Length; i++)
			{
				if (rank >= tiers[i].rankTop && rank <= tiers[i].rankBottom)
				{
					return i;
				}
			}
			return -1;
		}
	}
}
