using System.Collections;
using com.torvinex.pangolin.config;
using UnityEngine;

/// <summary>
/// Shows a chest's rewards as currency amounts, one after another.
/// </summary>
public class CurrencyRewardDialog : BaseDialog, IChestRewardDialog
{
	[SerializeField] private RewardEffects rewardEffects;

	/// <summary>
	/// The rewards being shown; null before Show.
	/// </summary>
	public IRewardProxy[] Rewards { get; private set; }

	/// <summary>
	/// Plays each reward through the reward effects (waiting for the confirm button when asked),
	/// then closes.
	/// </summary>
	public void Show(IRewardsSourceInfo chest, IRewardProxy[] rewards, int playerLevelAtTimeOfReward, bool useConfirmButton)
	{
		this.Rewards = rewards;
		this.StartCoroutine(ShowRewards(this, this.rewardEffects, rewards, playerLevelAtTimeOfReward, useConfirmButton));
	}

	/// <summary>
	/// Shared with GachaRewardDialog: the rewards one after another, then the dialog closes.
	/// </summary>
	internal static IEnumerator ShowRewards(BaseDialog dialog, RewardEffects rewardEffects, IRewardProxy[] rewards, int playerLevelAtTimeOfReward, bool useConfirmButton)
	{
		if (rewardEffects)
		{
			foreach (IRewardProxy reward in rewards)
			{
				yield return rewardEffects.AddReward(reward, playerLevelAtTimeOfReward, useConfirmButton, true);
			}
			yield return rewardEffects.Teardown();
		}
		dialog.Close();
	}
}
