using com.torvinex.pangolin.config;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the rewards of a gacha chest being opened.
/// </summary>
public class GachaRewardDialog : BaseDialog, IChestRewardDialog
{
	[SerializeField] private RewardEffects rewardEffects;
	[SerializeField] private Image chestIcon;

	/// <summary>
	/// The rewards being shown; null before Show.
	/// </summary>
	public IRewardProxy[] Rewards { get; private set; }

	/// <summary>
	/// Shows the chest's icon, plays each reward out of it through the reward effects (waiting for
	/// the confirm button when asked), then closes.
	/// </summary>
	public void Show(IRewardsSourceInfo chest, IRewardProxy[] rewards, int playerLevelAtTimeOfReward, bool useConfirmButton)
	{
		this.Rewards = rewards;
		ChestTemplate chestTemplate = chest as ChestTemplate;
		if (this.chestIcon && chestTemplate != null)
		{
			ResourceCache.LoadSpriteIntoImage(chestTemplate.Icon, this.chestIcon);
		}
		this.StartCoroutine(CurrencyRewardDialog.ShowRewards(this, this.rewardEffects, rewards, playerLevelAtTimeOfReward, useConfirmButton));
	}
}
