using raksha;

namespace com.torvinex.pangolin.commands
{
	/// <summary>
	/// A range of the global leaderboard: count rows from global index start (0 is the top).
	/// </summary>
	public class GetGlobalLeaderboardReq : ProtoItem
	{
		public int start;
		public int count;
	}
}
