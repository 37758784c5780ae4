namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A reward that adds to a player statistic.
	/// </summary>
	public class StatReward : Reward
	{
	}
}
