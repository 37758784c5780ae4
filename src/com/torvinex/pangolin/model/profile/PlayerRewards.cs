using System;
using System.Collections.Generic;
using com.torvinex.pangolin.config;
using UnityEngine;

namespace com.torvinex.pangolin.model.profile
{
	/// <summary>
	/// Profile part that applies rewards, chests and resources to the profile.
	/// </summary>
	public class PlayerRewards : IPlayerRewards, IProfileComponent
	{
		public enum AwardChestResult
		{
			Success,
		}

		private readonly PlayerProfile profile;

		public PlayerRewards(PlayerProfile profile)
		{
			this.profile = profile;
		}

		public void ApplyReward(IRewardProxy reward, string source, RewardTerminal rewardSource, bool addToPurchaseStats)
		{
			throw new NotImplementedException();
		}

		public AwardChestResult AwardChest(ChestTemplate chest, string source, RewardTerminal rewardSource, bool addToPurchaseStats = false, bool userInitiated = false)
		{
			throw new NotImplementedException();
		}

		public void ApplyResource(ResourceType type, int amount, bool addToPurchaseStats, bool autoUpdateUI, bool applyPermanentBuffModifiers, RewardTerminal source)
		{
			throw new NotImplementedException();
		}

		public void ApplyResources(ResourcesCollection resources, bool addToPurchaseStats, bool autoUpdateUI, bool applyPermanentBuffModifiers, RewardTerminal source)
		{
			throw new NotImplementedException();
		}

		public void ApplyServerRewards(Reward[] rewards)
		{
			throw new NotImplementedException();
		}

		public bool WouldHaveAnyEffect(Reward[] rewards)
		{
			throw new NotImplementedException();
		}

		public bool WouldHaveAnyEffect(IList<RewardTemplate> rewards)
		{
			throw new NotImplementedException();
		}

		public Coroutine ProcessReward(RewardEffects rewardEffects, RewardEffects.RewardEffectParameters rewardEffectParameters)
		{
			throw new NotImplementedException();
		}

		public void PopulateFromTO(UserProfileTO userProfile)
		{
			// Rewards are applied to the other parts at once, so this part saves nothing of its own.
		}

		public void PopulateToTO(UserProfileTO userProfile)
		{
			// Rewards are applied to the other parts at once, so this part saves nothing of its own.
		}

		public void Dispose()
		{
		}
	}
}
