namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// Settings of the global top leaderboard.
	/// </summary>
	public class TopLeaderboardConstants
	{
		/// <summary>
		/// Number of ranks in the top leaderboard.
		/// </summary>
		public int Size;
	}
}
