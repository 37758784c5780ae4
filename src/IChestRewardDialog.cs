/*
 * Dialog contract that shows a chest's rewards, the player level when rewarded, and an optional
 * confirm button.
 */
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;

public interface IChestRewardDialog
{
    void Show(IRewardsSourceInfo chest, IRewardProxy[] rewards, int playerLevelAtTimeOfReward, bool useConfirmButton);
}
