using System;
using com.torvinex.pangolin.config;

/// <summary>
/// Shows a chest's rewards as currency amounts, one after another.
/// </summary>
public class CurrencyRewardDialog : BaseDialog, IChestRewardDialog
{
	public void Show(IRewardsSourceInfo chest, IRewardProxy[] rewards, int playerLevelAtTimeOfReward, bool useConfirmButton)
	{
		throw new NotImplementedException();
	}
}
