using System;

namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// The timings of a holiday.
	/// </summary>
	public class HolidayTimings
	{
		/// <summary>
		/// How long before the start each registration notification is sent.
		/// </summary>
		public long[] registrationNotificationsMsecs;
		/// <summary>
		/// How long before the leaderboard ends each notification is sent.
		/// </summary>
		public long[] leaderboardEndNotificationsMsecs;
		/// <summary>
		/// Wait after the leaderboard ends before the rewards are ready.
		/// </summary>
		public TimeSpan leaderboardStabilization;
		/// <summary>
		/// From the show date until registration opens.
		/// </summary>
		public TimeSpan visibleDuration;
		/// <summary>
		/// How long registration is open before the earliest start.
		/// </summary>
		public TimeSpan registrationDuration;
		/// <summary>
		/// The players' starts are spread over this long after registration closes.
		/// </summary>
		public TimeSpan startSpread;
		/// <summary>
		/// How long a player's leaderboard runs from the player's start.
		/// </summary>
		public TimeSpan leaderboardDuration;
		/// <summary>
		/// How long the results stay shown after the rewards are ready, until the holiday is hidden.
		/// </summary>
		public TimeSpan resultsDuration;
	}
}
