using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;

/// <summary>
/// An interface for a dialog that intercepts a series of rewards with some special handling.
/// 
/// PlayerProfile will ask the LeagueQueueDialog (the only combined implementation of this interface that exists at the time of writing) if it wants to handle the rewards, then waits for an event to tell it to continue processing.
/// </summary>
public interface IRewardInterceptDialog
{
	/// <summary>
	/// The level is passed in as it stood when the reward was given, not read live.
	/// </summary>
	void Show(IRewardsSourceInfo chest, IRewardProxy[] rewards, int playerLevelAtTimeOfReward, bool useConfirmButton);
	/// <summary>
	/// Checked before Show, so a dialog can turn down rewards it does not handle.
	/// </summary>
	bool CanIntercept(IRewardsSourceInfo chest, IRewardProxy[] rewards);
}
