namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A reward tier of a holiday leaderboard: the ranks it covers and its rewards.
	/// </summary>
	public class HolidayRewardTier
	{
		public int rankTop;
		public int rankBottom;
		public RewardTemplate[] rewards;
	}
}
