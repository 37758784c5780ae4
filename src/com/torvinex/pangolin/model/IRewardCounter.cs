using com.torvinex.pangolin.config;

namespace com.torvinex.pangolin.model
{
	/// <summary>
	/// Convenience interface for RewardsTemplateStateManager to get this info abstractly about a set of rewards.
	/// </summary>
	public interface IRewardCounter
	{
		/// <summary>
		/// Returns how many of this reward have already been claimed.
		/// </summary>
		int GetNumRewardsAlreadyClaimed(Reward reward);
	}
}
