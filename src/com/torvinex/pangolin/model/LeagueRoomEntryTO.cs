using raksha;

namespace com.torvinex.pangolin.model
{
	/// <summary>
	/// One row of a league room or leaderboard as the server sends it. PlayerInfo may be missing.
	/// </summary>
	public class LeagueRoomEntryTO : ProtoItem
	{
		public string Clide;
		public long Score;
		public LeagueRoomPlayerInfoTO PlayerInfo;
	}
}
