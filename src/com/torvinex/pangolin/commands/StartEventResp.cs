using raksha;

namespace com.torvinex.pangolin.commands
{
	/// <summary>
	/// The server's answer to starting an event: for a holiday, the leaderboard group the player
	/// joins and when that group's leaderboard ends, in Unix milliseconds.
	/// </summary>
	public class StartEventResp : ProtoItem
	{
		public string leaderboardGroupId;
		public long leaderboardEndTimeMsecs;
	}
}
