using System;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;

namespace com.torvinex.pangolin.util
{
	/// <summary>
	/// Helpers for leaderboard rows: the name to show, and the row of a league room's boss.
	/// </summary>
	public static class LeaderboardUtil
	{
		/// <summary>
		/// The name shown for a row, as LeagueRoomEntryModel.Name gives it.
		/// </summary>
		public static string GetName(LeagueRoomEntryTO entry)
		{
			return new LeagueRoomEntryModel(entry).Name;
		}

		public static string GetName(this LeagueRoomEntryModel entry)
		{
			return entry.Name;
		}

		public static LeagueRoomEntryModel GenerateBossLeagueRoomEntryModel(LeagueRoomTemplate leagueRoom)
		{
			throw new NotImplementedException();
		}
	}
}
