/*
 * Extension methods on configuration and profile types that answer common questions about them.
 * These cover buff kinds, mission amounts as text, event start times, skin lookups, reward
 * quantities, onboarding checks, and whether a config or language config fits this client. Skin
 * lookups prefer the numeric skin id and fall back to the old string id through GameConfigHandler,
 * giving null or 0 when neither resolves. Several helpers read the App and GameConfigHandler
 * singletons, so those must be set up before they are called.
 */
using System;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;
using com.torvinex.pangolin.util;
using UnityEngine;

namespace pangolin.Utility {
	public static class ConfigExtensions {

		//PlayerBuffTemplate
		public static bool IsEndOfRaceBuff(this PlayerBuffTemplate buffTemplate) {
			return buffTemplate.EndOfRacePremiumBonusPercent > 0 ||
			       buffTemplate.EndOfRaceSoftCurrency1BonusPercent > 0 ||
			       buffTemplate.EndOfRaceXPBonusPercent > 0;
		}

		public static bool IsRaceAmountLimitedBuff(this PlayerBuffTemplate buffTemplate) {
			return buffTemplate.RaceAmountLimit > 0;
		}

		//MissionTemplate
		public static string GetAmountAsText(this MissionTemplate missionTemplate) {			
			return GetAmountAsText(missionTemplate, missionTemplate.Amount);
		}

		public static string GetAmountAsText(this MissionTemplate missionTemplate, long amount) {
			// RaceMetersDriven amounts are divided by 1000 before formatting, so 12500 is
			// formatted from 12.5. Every other stat is formatted as the whole number.
			return missionTemplate.Stat != StatType.RaceMetersDriven
				? StringUtils.AddCommasToNumber(amount)
				: StringUtils.AddCommasToNumber(amount / 1000f);
		}

		//EventTemplate
		public static long GetStartDate(this EventTemplate eventTemplate) {
			// The start is StartDateMsecs plus a per-player offset, so different players can see
			// the same event begin at different times.
			return eventTemplate.StartDateMsecs + eventTemplate.GetEventStartOffset();
		}

		public static int GetEventStartOffset(this EventTemplate eventTemplate) {
			// The offset is the absolute hash of id + LocalClide taken modulo
			// EventStartRandomOffset, which gives 0 up to EventStartRandomOffset minus 1.
			// EventStartRandomOffset must be positive, because the modulo divides by it.
			return (Mathf.Abs((eventTemplate.id + App.Instance.Profile.LocalClide).GetHashCode()) % GameConfigHandler.Instance.Data.SystemConfig.EventStartRandomOffset);
		}

        //ResourceType
        public static bool IsRaceBoost(this ResourceType resource) {
			// Only the four RACE_*_BOOST types count as race boosts. Any type listed in neither
			// group throws ArgumentOutOfRangeException, so new ResourceType values have to be
			// added here.
			switch (resource) {
				case ResourceType.COIN:
				case ResourceType.CREDIT:
				case ResourceType.CHEST:
				case ResourceType.KEY:
				case ResourceType.OUTPUT_VALUE:
				case ResourceType.INPUT_VALUE:
				case ResourceType.BOOST_RECHARGE:
				case ResourceType.RETURN_ON_INVESTMENT:
				case ResourceType.STAR:
				case ResourceType.Xp:
					return false;
				case ResourceType.RACE_COIN_BOOST:
				case ResourceType.RACE_CREDIT_BOOST:
				case ResourceType.RACE_KEY_BOOST:
				case ResourceType.RACE_XP_BOOST:
					return true;
				default:
					throw new ArgumentOutOfRangeException("resource", resource, null);
			}
		}

        //ShopItemRecordTO
		public static InAppPurchaseChestTemplate GetCurrentIapChest(this ShopItemRecordTO record) {
            InAppPurchaseChestTemplate ret = null;
			if (record != null) {
				ShopItemTemplate shopItem = GameConfigHandler.Instance.Data.GetShopItemById(record.shopItemId);
				// A null record gives null; otherwise the record's shop item is looked up by id
				// and passed to the overload below.
				ret = record.GetCurrentIapChest(shopItem);
			}
			return ret;
		}

		public static InAppPurchaseChestTemplate GetCurrentIapChest(this ShopItemRecordTO record, ShopItemTemplate shopItem) {
			InAppPurchaseChestTemplate ret = null;
			if (shopItem.IapChest != null && shopItem.IapChest.Length > 0) {
				// An out-of-range chestIndex is clamped: with three chests, index 5 picks the last
				// chest and -1 the first. A shop item with no IapChest entries gives null.
				var clampedIndex = Mathf.Clamp(record.chestIndex, 0, shopItem.IapChest.Length - 1);
				ret = shopItem.IapChest[clampedIndex];
			}
			return ret;
		}

		//VehicleTemplate
		public static SkinConfig GetDefaultSkinConfig(this VehicleTemplate vehicleTemplate) {
			return GetSkinConfig(vehicleTemplate.defaultSkin_id, vehicleTemplate.defaultSkinOld);
		}

		//SkinReward
		public static SkinConfig GetSkinConfig(this SkinReward skinReward) {
			return GetSkinConfig(skinReward.Skin_id, skinReward.OldSkinId);
		}

		//VehicleProfileTO
		public static SkinConfig GetCurrentSkinConfig(this VehicleProfileTO vehicleProfileTo) {
			return GetSkinConfig(vehicleProfileTo.CurrentSkin, vehicleProfileTo.CurrentSkinOld);
		}

		//VehicleTemplate
		public static uint GetDefaultSkinId(this VehicleTemplate vehicleTemplate) {
			return GetSkinId(vehicleTemplate.defaultSkin_id, vehicleTemplate.defaultSkinOld);
		}

		//SkinReward
		public static uint GetSkinId(this SkinReward skinReward) {
			return GetSkinId(skinReward.Skin_id, skinReward.OldSkinId);
		}

		//VehicleProfileTO
		public static uint GetCurrentSkinId(this VehicleProfileTO vehicleProfileTo) {
			return GetSkinId(vehicleProfileTo.CurrentSkin, vehicleProfileTo.CurrentSkinOld);
		}

        public static int GetQuantity(this IRewardProxy reward)
        {
            // A currency reward reports its Currency amount. Any other reward, or a currency
            // reward without a Currency, falls back to the proxy's Quantity.
            var currencyReward = reward.AsCurrencyReward();
            if(currencyReward != null && currencyReward.Currency != null)
            {
                return currencyReward.Currency.amount;
            }
            else
            {
                return reward.Quantity;
            }
        }

        public static SkinConfig GetSkinConfig(uint? skinId, string oldSkinId) {
			// A numeric id wins even when an old id is also set. The old string id is only tried
			// when skinId is null, and an empty or unresolved old id gives null.
			if (skinId != null) {
				return GameConfigHandler.Instance.Data.GetSkinConfigById((uint)skinId);
			} else if (!string.IsNullOrEmpty(oldSkinId)) {
				SkinConfig skinConfig = GameConfigHandler.Instance.GetSkinConfigByOldId(oldSkinId);
				if (skinConfig != null) {
					return skinConfig;
				}
			}

			return null;
		}

		/// <summary>
		/// Same precedence as GetSkinConfig, but the result is 0 when neither id resolves.
		/// </summary>
		public static uint GetSkinId(uint? skinId, string oldSkinId) {
			if (skinId != null) {
				return (uint) skinId;
			} else if (!string.IsNullOrEmpty(oldSkinId)) {
				SkinConfig skinConfig = GameConfigHandler.Instance.GetSkinConfigByOldId(oldSkinId);
				if (skinConfig != null) {
					return skinConfig.id;
				}
			}

			return 0;
		}

        public static bool CheckRequirements(this OnboardingFlowTemplate onboardingFlow, IPlayerProfile playerProfile)
        {
			// Both the requirement list and all listed stat conditions, combined with And, must
			// pass.
			return Logic.Requirements.Requirements.AreValid(onboardingFlow.requirements, playerProfile) &&
				   playerProfile.Stats.CheckConditions(onboardingFlow.conditions, PlayerStats.TestTypes.And);
        }

		public static bool IsConfigCompatibleWithApp(this GameConfig config) {
			// A config fits when the client version string given here is at or above its minimum
			// and strictly below its maximum.
			return Pangolin.Utility.VersionCompare.Compare("1.43.1.6360", config.minimumClientVersion) >= 0 &&
			       Pangolin.Utility.VersionCompare.Compare("1.43.1.6360", config.maximumClientVersion) < 0;
		}

        public static bool IsConfigCompatibleWithApp(this com.torvinex.sharedlang.LangConfig config)
        {
            return Pangolin.Utility.VersionCompare.Compare("1.43.1.6360", config.minimumClientVersion) >= 0 &&
                   Pangolin.Utility.VersionCompare.Compare("1.43.1.6360", config.maximumClientVersion) < 0;
        }

        public static string GetChestResourceIcon(this ChestTemplate chestTemplate)
        {
            string ret = null;
            // Prefers ChestValueSprite, falls back to Icon, and gives null when both are empty.
            if (!string.IsNullOrEmpty(chestTemplate.ChestValueSprite))
            {
                ret = chestTemplate.ChestValueSprite;
            }
            else if (!string.IsNullOrEmpty(chestTemplate.Icon))
            {
                ret = chestTemplate.Icon;
            }
            return ret;
        }
        public static StatType GetHighScoreStatType(this StatType scoreStatType)
		{
            StatType ret;
            // Maps a score stat to the stat holding its best value. Every stat other than these
            // two cases maps to HighScore.
            if (scoreStatType == StatType.TotalPserScore)
            {
                ret = StatType.PserHighScore;
            }
            else if (scoreStatType == StatType._1v1Wins)
            {
                ret = StatType._1v1HighestWinStreak;
            }
            else
            {
                ret = StatType.HighScore;
            }
            return ret;
		}
	}
}
