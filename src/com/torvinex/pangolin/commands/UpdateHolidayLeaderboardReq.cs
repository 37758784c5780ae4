using com.torvinex.pangolin.model;
using raksha;

namespace com.torvinex.pangolin.commands
{
	/// <summary>
	/// The player's entry on a holiday leaderboard group; the answer holds the group's entries as a
	/// league room.
	/// </summary>
	public class UpdateHolidayLeaderboardReq : ProtoItem
	{
		public string leaderboardGroupId;
		public LeagueRoomEntryTO entry;
	}
}
