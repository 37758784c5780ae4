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
	}
}
