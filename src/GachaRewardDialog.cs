using System;
using com.torvinex.pangolin.config;

/// <summary>
/// Shows the rewards of a gacha chest being opened.
/// </summary>
public class GachaRewardDialog : BaseDialog, IChestRewardDialog
{
	public void Show(IRewardsSourceInfo chest, IRewardProxy[] rewards, int playerLevelAtTimeOfReward, bool useConfirmButton)
	{
		throw new NotImplementedException();
	}
}
