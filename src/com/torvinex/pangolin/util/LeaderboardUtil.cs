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

		/// <summary>
		/// The row of the room's boss, marked by the Clide "BOSS" that the HUDs look for: its score
		/// to beat, translated name, portrait and the level of its vehicle. The template gives the
		/// boss no player level, so that stays unset.
		/// </summary>
		public static LeagueRoomEntryModel GenerateBossLeagueRoomEntryModel(LeagueRoomTemplate leagueRoom)
		{
			LeagueRoomPlayerInfoTO playerInfo = new LeagueRoomPlayerInfoTO();
			playerInfo.Clide = "BOSS";
			playerInfo.Name = Lang.Tran(leagueRoom.BossName);
			playerInfo.ProfileImage = leagueRoom.BossPortrait;
			if (leagueRoom.BossVehicle != null)
			{
				playerInfo.CarLevel = (uint)leagueRoom.BossVehicle.level;
			}
			return new LeagueRoomEntryModel("BOSS", leagueRoom.BossScoreToBeat, playerInfo);
		}
	}
}
