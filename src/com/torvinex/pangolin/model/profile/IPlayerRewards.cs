/*
 * Applies rewards, chests and resources to the player. Flags control purchase stats, UI updates
 * and permanent buff modifiers, and a RewardTerminal names the source; callers can also test
 * whether rewards would change anything.
 */
using System.Collections;
using System.Collections.Generic;
using com.torvinex.pangolin.config;
using Model.Profile;
using UnityEngine;

namespace com.torvinex.pangolin.model.profile
{
	public interface IPlayerRewards
	{
		void ApplyReward( IRewardProxy reward, string source, RewardTerminal rewardSource, bool addToPurchaseStats = false);
		PlayerRewards.AwardChestResult AwardChest(ChestTemplate chest, string source, RewardTerminal rewardSource, bool addToPurchaseStats = false, bool userInitiated = false);
		void ApplyResource(ResourceType type, int amount, bool addToPurchaseStats, bool autoUpdateUI, bool applyPermanentBuffModifiers, RewardTerminal source);
		void ApplyResources(ResourcesCollection resources, bool addToPurchaseStats, bool autoUpdateUI, bool applyPermanentBuffModifiers, RewardTerminal source);

		void ApplyServerRewards(Reward[] rewards);
		bool WouldHaveAnyEffect(Reward[] rewards);
		bool WouldHaveAnyEffect(IList<RewardTemplate> rewards);

		/// <summary>
		/// Returns a Unity Coroutine, so callers can yield on it until the reward effect finishes.
		/// </summary>
		Coroutine ProcessReward(RewardEffects rewardEffects, RewardEffects.RewardEffectParameters rewardEffectParameters);
	}
}
