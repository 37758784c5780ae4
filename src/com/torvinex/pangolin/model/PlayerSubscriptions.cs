/*
 * Tracks the player's active subscriptions, each tied to a subscription config and an order id.
 * AddSubscription checks a purchase reward, stores it and applies the config's player buff;
 * removing the last subscription of a config removes that buff. Chests are paid once per redeem
 * period from start to expiry, with each payout recorded on the subscription so periods already
 * paid are skipped. Claims and pruning of expired entries happen when a game ends and during
 * saving; expired entries are also dropped once a sent profile has carried them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using TorviNex.Linq;

namespace com.torvinex.pangolin.model
{
	public class PlayerSubscriptions : IProfileComponent
	{
		/// <summary>
		/// Persisted through PopulateToTO; a config id may appear in more than one entry, but each
		/// order id appears once.
		/// </summary>
		private readonly List<CurrentSubscription> currentSubscriptions = new List<CurrentSubscription>();

		private readonly PlayerProfile profile;

		public PlayerSubscriptions(PlayerProfile playerProfile)
		{
			profile = playerProfile;
			profile.EventBus.AddListener<UserProfileSent>(HandleUserProfileSent);
			profile.EventBus.AddListener<GameStateChange>(HandleGameEnded);
		}

		public void Dispose()
		{
			profile.EventBus.RemoveListener<GameStateChange>(HandleGameEnded);
			profile.EventBus.RemoveListener<UserProfileSent>(HandleUserProfileSent);
		}

		public void PopulateFromTO(UserProfileTO userProfile)
		{
			currentSubscriptions.Clear();
			currentSubscriptions.AddRange(userProfile.CurrentSubscriptions);
		}

		public void PopulateToTO(UserProfileTO userProfile)
		{
			// The array is taken before pruning, so the saved profile still holds subscriptions
			// that have just expired.
			userProfile.CurrentSubscriptions = currentSubscriptions.ToArray();
			PruneSubscriptions();
		}

		public bool DoesSubscriptionExist(string orderId)
		{
			return currentSubscriptions.Exists((sub) =>
			{
				return sub.orderId == orderId;
			});
		}

		private void PruneSubscriptions()
		{
			long now = ServerTime.Instance.GetCurrentTimeLongMs();
			RemoveSubscriptions((sub) =>
			{
				return now >= sub.subscriptionExpiryTimestamp;
			});
		}

		public void RemoveSubscriptions(Predicate<CurrentSubscription> shouldRemove)
		{
			// Walks backwards so RemoveAt does not shift entries not yet visited.
			for(int i = currentSubscriptions.Count - 1; i >= 0 ; i--)
			{
				CurrentSubscription sub = currentSubscriptions[i];
				if (shouldRemove(sub))
				{
					currentSubscriptions.RemoveAt(i);
					profile.MarkDirty();
					// Checked after removal, so the buff stays while another subscription for the
					// same config remains.
					if (!IsSubscriptionConfigActive(sub.subscriptionConfigId))
					{
						//only remove buff if its the last sub associated with config
						SubscriptionConfig config = GameConfigHandler.Instance.Data.GetSubscriptionConfigById(sub.subscriptionConfigId);
						if (config != null)
						{
							SubscriptionRemoved(config);
						}
					}
				}
			}
		}

		private void SubscriptionRemoved(SubscriptionConfig config)
		{
			if (config.playerBuff != null && config.playerBuff.Tag != null)
			{
				// Copied into an array so buffs can be removed while iterating over the matches.
				var tempBuffsCopy = profile.Buffs.FindByTag(config.playerBuff.Tag).ToArray();
				foreach (var buff in tempBuffsCopy)
				{
					profile.Buffs.RemoveBuff(buff);
				}
			}

			profile.EventBus.Fire(new SubscriptionRemovedEvent());
		}

		public void AddSubscription(ISubscriptionReward subscriptionReward)
		{
			// Checks run in order (times, order id, duplicate order, config); only the first
			// failing check is logged, and nothing is added.
			if (subscriptionReward.SubscriptionStartTimestamp <= 0 || subscriptionReward.SubscriptionExpiryTimestamp <= 0)
			{
				//this happens from the shop rewards when the subscriptions don't have a start or expiry time (which shouldn't be till iap is verified)
				Logger.WarnCh("subscription", "Not adding subscription", subscriptionReward.SubscriptionConfigId, DateUtils.UnixMsToDateTime(subscriptionReward.SubscriptionStartTimestamp), "to", DateUtils.UnixMsToDateTime(subscriptionReward.SubscriptionExpiryTimestamp),
					"because times invalid");
			}
			else if (string.IsNullOrEmpty(subscriptionReward.OrderId))
			{
				Logger.WarnCh("subscription", "Not adding subscription", subscriptionReward.SubscriptionConfigId, DateUtils.UnixMsToDateTime(subscriptionReward.SubscriptionStartTimestamp), "to", DateUtils.UnixMsToDateTime(subscriptionReward.SubscriptionExpiryTimestamp),
					"because null order id");
			}
			else if (DoesSubscriptionExist(subscriptionReward.OrderId))
			{
				//this can happen if the vbs sends a reward that we added when the purchase was made. We still want the reward id above, so checking here
				Logger.WarnCh("subscription", "Not adding subscription", subscriptionReward.OrderId, subscriptionReward.SubscriptionConfigId, DateUtils.UnixMsToDateTime(subscriptionReward.SubscriptionStartTimestamp), "to", DateUtils.UnixMsToDateTime(subscriptionReward.SubscriptionExpiryTimestamp),
					"because it already exists");
			}
			else if (subscriptionReward.SubscriptionConfig == null)
			{
				Logger.WarnCh("subscription", "Not adding subscription", subscriptionReward.OrderId, subscriptionReward.SubscriptionConfigId, "Config id not valid");
			}
			else
			{
				CurrentSubscription cs = new CurrentSubscription
				{
					subscriptionConfigId = subscriptionReward.SubscriptionConfigId,
					subscriptionStartTimestamp = subscriptionReward.SubscriptionStartTimestamp,
					subscriptionExpiryTimestamp = subscriptionReward.SubscriptionExpiryTimestamp,
					orderId = subscriptionReward.OrderId,
				};
				currentSubscriptions.Add(cs);
				TryApplyPlayerBuff(subscriptionReward);
				profile.EventBus.Fire(new SubscriptionAddedEvent());
				profile.MarkDirty();
			}
			// Runs whether or not the subscription was added, so any period already due pays out
			// now.
			TryClaimAnyReward(); //if just purchased, an opportunity to give the purchased item right away
		}

		private void TryApplyPlayerBuff(ISubscriptionReward subscriptionReward)
		{
			var buffTemplate = subscriptionReward.SubscriptionConfig.playerBuff;
			if (buffTemplate != null && buffTemplate.Tag != null)
			{
				IEnumerable<PlayerBuff> existingSubscriptionBuffs = profile.Buffs.FindByTag(buffTemplate.Tag);
				// Milliseconds left until expiry; endDateTime therefore lands at the expiry time.
				long buffLength = subscriptionReward.SubscriptionExpiryTimestamp - ServerTime.Instance.GetCurrentTimeLongMs();
				DateTime endDateTime = ServerTime.Instance.GetCurrentTime().AddMilliseconds(buffLength);

				bool addNewBuff = true;
				if (existingSubscriptionBuffs != null)
				{
					foreach (PlayerBuff existingBuff in existingSubscriptionBuffs.ToArray())
					{
						// A subscription buff ending before the new expiry is replaced; any other
						// buff with the tag, of another type or ending at or after that time,
						// blocks the new one.
						var removeOldBuff = existingBuff.BuffType == BuffType.SUBSCRIPTION_BENEFIT && existingBuff.EndTime < endDateTime;
						if (removeOldBuff)
						{
							//if you bought a new subscription that ends after your old subscription, then remove the old
							profile.Buffs.RemoveBuff(existingBuff);
						}
						else
						{
							addNewBuff = false;
							Logger.InfoCh("subscription", "There was already a subscription buff with the id ", subscriptionReward.SubscriptionConfigId, "ending at", existingBuff.EndTime, "so not adding a new one ending at ", endDateTime);
						}
					}
				}
				//add new reward if it's a new buff type OR there's already an existing buff but it's of the current subscription
				if (addNewBuff)
				{
					// Duration in seconds: 30 days left is 2,592,000,000 ms, passed as 2,592,000.
					profile.Buffs.AddBuff(buffTemplate, (int)(buffLength / 1000));
				}
			}
		}

        private void HandleGameEnded(GameStateChange obj)
        {
            if (obj.newState == GameSessionModel.GameState.Terminated)
            {
                // Claiming before pruning lets a subscription that expired since the last claim
                // still pay the periods up to its expiry.
                TryClaimAnyReward();
                PruneSubscriptions();
            }
        }

		public void TryClaimAnyReward()
		{
			bool anyClaimed = false;
			foreach(CurrentSubscription sub in currentSubscriptions)
			{
				bool claimed = DoTryClaimAward(sub);
				if (claimed)
				{
					anyClaimed = true;
				}
			}

			if (anyClaimed)
			{
				profile.EventBus.Fire(new RewardClaimedEvent());
			}
		}

		public void TryClaimReward(string subscriptionConfigId)
		{
			bool anyClaimed = false;
			foreach(CurrentSubscription sub in currentSubscriptions)
			{
				if (sub.subscriptionConfigId != subscriptionConfigId) continue;

				bool claimed = DoTryClaimAward(sub);
				if (claimed)
				{
					anyClaimed = true;
				}
			}

			if (anyClaimed)
			{
				profile.EventBus.Fire(new RewardClaimedEvent());
			}
		}

		/// <summary>
		/// Periods are whole multiples of redeemPeriod seconds counted from the Unix epoch. With a
		/// day-long period, a start in period 10 and now in period 12 with nothing paid, periods
		/// 10, 11 and 12 each pay periodRedeemLimit chests.
		/// </summary>
		private bool DoTryClaimAward(CurrentSubscription sub)
		{
			bool claimed = false;

			SubscriptionConfig config = GameConfigHandler.Instance.Data.GetSubscriptionConfigById(sub.subscriptionConfigId);

			int periodLength = config.redeemPeriod*1000;
			long now = ServerTime.Instance.GetCurrentTimeLongMs();
			ConsumedChest[] chests = sub.consumedChests;

			if (now < sub.subscriptionStartTimestamp)
			{
				return false;
			}

			// Capping at expiry stops periods after the subscription ends from being paid.
			long retrievePeriod = Math.Min(now, sub.subscriptionExpiryTimestamp) / periodLength;
			long nextUnclaimedPeriod;
			if (chests.Length > 0)
			{
				// Every record from one claim carries the same claim time, so the next unpaid
				// period is the one after the period of the latest claim.
				nextUnclaimedPeriod = chests.Max(cc => cc.consumeTimestamp) / periodLength + 1;
			}
			else
			{
				nextUnclaimedPeriod = sub.subscriptionStartTimestamp / periodLength;
			}


			if (nextUnclaimedPeriod <= retrievePeriod)
			{
				// Records each chest awarded on the profile bus during this claim on the
				// subscription, stamped with the claim time.
				Action<ChestAwardingEvent> chestAdded = (@event) =>
				{
					ArrayExtensions.AddToArray(ref sub.consumedChests, new ConsumedChest
					{
						consumeTimestamp = now,
						rewards = @event.Rewards
					});
				};
				profile.EventBus.AddListener(chestAdded);
				try
				{
					for (; nextUnclaimedPeriod <= retrievePeriod; nextUnclaimedPeriod++)
					{
						for (int ticket = 0; ticket < config.periodRedeemLimit; ticket++)
						{
							Logger.InfoCh("subscription", "Awarding ", sub.orderId, config.id, "chest", config.periodChest_id, " consumePeriod", nextUnclaimedPeriod, "/", retrievePeriod, "(remaining", (retrievePeriod-nextUnclaimedPeriod), ") number", ticket);
							profile.Rewards.AwardChest(config.periodChest, "Subscription", RewardTerminal.PlayerSubscriptions);
							claimed = true;
						}
					}
				}
				finally
				{
					// Detached in finally so a failing award does not leave the recorder listening
					// on the bus.
					profile.EventBus.RemoveListener(chestAdded);
				}
			}

			return claimed;
		}

		private void HandleUserProfileSent(UserProfileSent @event)
		{
			CurrentSubscription[] sentSubscriptions = @event.profileTo.CurrentSubscriptions;
			long now = ServerTime.Instance.GetCurrentTimeLongMs();
			// Drops only expired entries whose order id was in the sent profile.
			int removed = currentSubscriptions.RemoveAll((current) => now >= current.subscriptionExpiryTimestamp && sentSubscriptions.Exists((sent) => sent.orderId == current.orderId));
			if (removed > 0)
			{
				profile.MarkDirty();
			}
		}

		public bool IsReadyToClaim(string subscriptionConfigId)
		{
			long now = ServerTime.Instance.GetCurrentTimeLongMs();
			foreach(CurrentSubscription sub in currentSubscriptions)
			{
				if (sub.subscriptionConfigId != subscriptionConfigId) continue;
				// Expired subscriptions are skipped even if periods before expiry are still
				// unpaid.
				if (now >= sub.subscriptionExpiryTimestamp) continue;

				SubscriptionConfig config = GameConfigHandler.Instance.Data.GetSubscriptionConfigById(sub.subscriptionConfigId);
				int periodLength = config.redeemPeriod*1000;
				long retrievePeriod = now/periodLength;

				if (sub.consumedChests.Length == 0)
				{
					//no record we'd given any yet
					return true;
				}
				// This is the period of the latest payout; a later current period means a new
				// period has begun since that payout.
				long nextUnclaimedPeriod = sub.consumedChests.Max(cc => cc.consumeTimestamp/periodLength);
				if (nextUnclaimedPeriod < retrievePeriod)
				{
					//they have given the last consume period
					return true;
				}
			}

			return false;
		}

		public bool IsSubscriptionConfigActive(string subscriptionId)
		{
			return currentSubscriptions.Exists((cs) => cs.subscriptionConfigId == subscriptionId);
		}
	}
}
