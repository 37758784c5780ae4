using System;
using System.Collections.Generic;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using SpaceApe.Logger;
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

		/// <summary>
		/// Gives one reward to the profile: currencies (scaled by the player level when the reward
		/// says so), a skin, a subscription, the vault's contents or a chest (awarded as a chest, so
		/// its rewards are applied and its dialog shown). Each currency, skin and subscription given
		/// is recorded in analytics. Kinds that carry nothing to give here (drone, stat and body
		/// rewards, selections not yet expanded into a currency) are logged and skipped.
		/// </summary>
		public void ApplyReward(IRewardProxy reward, string source, RewardTerminal rewardSource, bool addToPurchaseStats)
		{
			if (reward == null)
			{
				return;
			}

			Reward entry = reward as Reward ?? (reward as RewardTemplate)?.reward;
			ICurrencyReward currency = reward.AsCurrencyReward();
			ResourceReward resourceReward = entry as ResourceReward;
			SkinReward skin = reward.AsSkinReward();
			ISubscriptionReward subscription = reward.AsSubscriptionReward();
			IVaultUnlockReward vaultUnlock = reward.AsVaultUnlockReward();
			if (currency != null)
			{
				int amount = currency.GetModifiedRewardAmount(profile.Resources.LevelConfig);
				ApplyResource(currency.Currency.type, amount, addToPurchaseStats, true, false, rewardSource);
				PangolinAnalytics.TrackReward(reward, source, currency.Currency.type.ToString(), amount);
			}
			else if (resourceReward != null && resourceReward.resource != null)
			{
				ApplyResource(resourceReward.resource.type, resourceReward.resource.amount, addToPurchaseStats, true, false, rewardSource);
				PangolinAnalytics.TrackReward(reward, source, resourceReward.resource.type.ToString(), resourceReward.resource.amount);
			}
			else if (skin != null && skin.Skin_id.HasValue)
			{
				profile.Skins.UnlockSkin(skin.Skin_id.Value);
				PangolinAnalytics.TrackReward(reward, source, skin.Skin_id.Value.ToString(), reward.Quantity);
			}
			else if (subscription != null)
			{
				profile.Subscriptions.AddSubscription(subscription);
				PangolinAnalytics.TrackReward(reward, source, subscription.SubscriptionConfigId, reward.Quantity);
			}
			else if (vaultUnlock != null)
			{
				profile.Vault.ProcessVaultUnlock(vaultUnlock, source);
			}
			else if (entry != null && entry.chest != null)
			{
				AwardChest(entry.chest, source, rewardSource, addToPurchaseStats);
			}
			else
			{
				Logger.WarnCh("reward", "Reward of this kind gives nothing to the profile:", reward, "source=", source);
			}
			profile.MarkDirty();
		}

		/// <summary>
		/// Announces the chest with ChestAwardingEvent, then applies each of its rewards.
		/// </summary>
		public AwardChestResult AwardChest(ChestTemplate chest, string source, RewardTerminal rewardSource, bool addToPurchaseStats = false, bool userInitiated = false)
		{
			Reward[] rewards = chest.GetRewards();
			profile.EventBus.Fire(new ChestAwardingEvent {ChestTemplate = chest, Rewards = rewards, UserInitiated = userInitiated});
			foreach (Reward reward in rewards)
			{
				ApplyReward(reward, source, rewardSource, addToPurchaseStats);
			}
			return AwardChestResult.Success;
		}

		/// <summary>
		/// addToPurchaseStats is accepted for the callers; no purchase stat is kept from resources.
		/// </summary>
		public void ApplyResource(ResourceType type, int amount, bool addToPurchaseStats, bool autoUpdateUI, bool applyPermanentBuffModifiers, RewardTerminal source)
		{
			profile.Resources.Add(type, amount, autoUpdateUI, applyPermanentBuffModifiers, source);
		}

		public void ApplyResources(ResourcesCollection resources, bool addToPurchaseStats, bool autoUpdateUI, bool applyPermanentBuffModifiers, RewardTerminal source)
		{
			foreach (Resource resource in resources.CreateTos())
			{
				ApplyResource(resource.type, resource.amount, addToPurchaseStats, autoUpdateUI, applyPermanentBuffModifiers, source);
			}
		}

		/// <summary>
		/// Rewards the server grants are applied one by one.
		/// </summary>
		public void ApplyServerRewards(Reward[] rewards)
		{
			foreach (Reward reward in rewards ?? new Reward[0])
			{
				ApplyReward(reward, "Server", RewardTerminal.NullOrReset, false);
			}
		}

		/// <summary>
		/// True when applying the rewards would change the profile: a currency of a non-zero amount,
		/// a skin not yet owned, a subscription, a vault opening or a chest holding any of these.
		/// </summary>
		public bool WouldHaveAnyEffect(Reward[] rewards)
		{
			if (rewards == null)
			{
				return false;
			}
			foreach (Reward reward in rewards)
			{
				if (WouldHaveEffect(reward))
				{
					return true;
				}
			}
			return false;
		}

		public bool WouldHaveAnyEffect(IList<RewardTemplate> rewards)
		{
			if (rewards == null)
			{
				return false;
			}
			foreach (RewardTemplate reward in rewards)
			{
				if (reward != null && WouldHaveEffect(reward.reward))
				{
					return true;
				}
			}
			return false;
		}

		private bool WouldHaveEffect(Reward reward)
		{
			if (reward == null)
			{
				return false;
			}
			ICurrencyReward currency = reward.AsCurrencyReward();
			if (currency != null)
			{
				return currency.Currency.amount != 0;
			}
			ResourceReward resourceReward = reward as ResourceReward;
			if (resourceReward != null)
			{
				return resourceReward.resource != null && resourceReward.resource.amount != 0;
			}
			SkinReward skin = reward.AsSkinReward();
			if (skin != null)
			{
				return skin.Skin_id.HasValue && !profile.Skins.IsSkinUnlocked(GameConfigHandler.Instance.Data.GetSkinConfigById(skin.Skin_id.Value));
			}
			return reward.AsSubscriptionReward() != null || reward.AsVaultUnlockReward() != null
				|| (reward.chest != null && WouldHaveAnyEffect(reward.chest.GetRewards()));
		}

		/// <summary>
		/// Plays the resource's effect on the given RewardEffects; the returned Coroutine ends when
		/// the effect has finished.
		/// </summary>
		public Coroutine ProcessReward(RewardEffects rewardEffects, RewardEffects.RewardEffectParameters rewardEffectParameters)
		{
			return rewardEffects.AddResource(rewardEffectParameters);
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
