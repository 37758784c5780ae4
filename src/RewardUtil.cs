/*
 * Extension methods that turn a reward's or resource's base amount into the amount for a player
 * level. Each one multiplies the amount by that level's scale for its currency and rounds the
 * result. The AtCurrentLevel overloads look up the app's profile and return the unscaled amount
 * when there is no profile. Other helpers sum a chest's item quantities, pull a single non-Gold
 * currency amount out of a shop chest, and sort a reward proxy into a RewardType.
 */
using com.torvinex.pangolin.config;
using pangolin;
using System;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

#pragma warning disable 649

public static class RewardUtil
{
    public static int GetModifiedRewardAmountAtCurrentLevel(this ICurrencyReward reward)
    {
        // The profile is read only when App.Instance is present, so with no app the base
        // Currency.amount is returned unscaled.
        var profile = App.Instance ? App.Instance.Profile : null;
        return GetModifiedRewardAmountAtCurrentLevel(reward, profile);
    }

    public static int GetModifiedRewardAmountAtCurrentLevel(this ICurrencyReward reward, PlayerProfile profile)
    {
        var rewardAmount = reward.Currency.amount;

        if (profile != null)
        {
            // Scales by the profile's current LevelConfig template directly, with no lookup by
            // level number.
            rewardAmount = reward.GetModifiedRewardAmount(profile.Resources.LevelConfig);
        }

        return rewardAmount;
    }

    public static int GetModifiedRewardAmount(this ICurrencyReward reward, int playerLevel)
    {
        // Looks up the template for the given level, then uses the template overload.
        var levelConfig = GameConfigHandler.Instance.GetPlayerLevel(playerLevel);

        var rewardAmount = reward.GetModifiedRewardAmount(levelConfig);

        return rewardAmount;
    }

    public static int GetModifiedRewardAmount(this ICurrencyReward reward, PlayerLevelTemplate levelTemplate)
    {
        var rewardAmount = reward.Currency.amount;
       
        // Only rewards flagged ScalesWithPlayerLevel are scaled, and only for the four currency
        // types below. Example: 100 SoftCurrency1 at a scale of 1.25 gives 125. Mathf.RoundToInt
        // rounds halves to the even integer, so 2.5 becomes 2.
        if (reward.ScalesWithPlayerLevel)
        {
            switch (reward.Currency.type)
            {
                case ResourceType.SoftCurrency1:
                    rewardAmount = Mathf.RoundToInt(rewardAmount * levelTemplate.RewardScaleSoftCurrency1);
                    break;
                case ResourceType.HardCurrency1:
                    rewardAmount = Mathf.RoundToInt(rewardAmount * levelTemplate.RewardScalePremium);
                    break;
                case ResourceType.Experience:
                    rewardAmount = Mathf.RoundToInt(rewardAmount * levelTemplate.RewardScaleXp);
                    break;
                case ResourceType.EventCurrency1:
                    rewardAmount = Mathf.RoundToInt(rewardAmount * levelTemplate.RewardScaleEventCurrency1);
                    break;
                default:
                    break;
            }
        }

        return rewardAmount;
    }

    public static int GetModifiedCurrencyAmountAtCurrentLevel(this Resource resource)
    {
        // Guarded by App.HasProfile; without a profile the raw resource amount is returned.
        var profile = App.HasProfile ? App.Instance.Profile : null;
        return GetModifiedCurrencyAmountAtCurrentLevel(resource, profile);
    }

    public static int GetModifiedCurrencyAmountAtCurrentLevel(this Resource resource, PlayerProfile profile)
    {
        if (resource == null)
            return 0;

        return profile != null ? resource.GetModifiedCurrencyAmount(profile.Resources.Level) : resource.amount;
    }

    /// <summary>
    /// Unlike the reward overloads, this scales each matching currency type without any
    /// ScalesWithPlayerLevel check; a null resource gives 0.
    /// </summary>
    public static int GetModifiedCurrencyAmount(this Resource resource, int playerLevel)
    {
        if (resource == null)
            return 0;

        var amount = resource.amount;
        var levelTemplate = GameConfigHandler.Instance.GetPlayerLevel(playerLevel);
        switch (resource.type)
        {
            case ResourceType.SoftCurrency1:
                amount = Mathf.RoundToInt(amount * levelTemplate.RewardScaleSoftCurrency1);
                break;
            case ResourceType.HardCurrency1:
                amount = Mathf.RoundToInt(amount * levelTemplate.RewardScalePremium);
                break;
            case ResourceType.Experience:
                amount = Mathf.RoundToInt(amount * levelTemplate.RewardScaleXp);
                break;
            case ResourceType.EventCurrency1:
                amount = Mathf.RoundToInt(amount * levelTemplate.RewardScaleEventCurrency1);
                break;
            default:
                break;
        }

        return amount;
    }

    public static int GetTotalBoxItems(this ChestTemplate chest)
    {
        // A chest with no rewards sums to 0.
        return chest.GetRewards().Sum(r => r.quantity);
    }

    public enum RewardType
    {
        Unknown = 0,
        PlayerBuff,
        Currency,
        Drone,
        Skin,
        Subscription,
        Stat,
        VaultUnlock,
        VehicleBody
    }

    public static int GetChestCurrencyAmount(this ShopItemTemplate shopItem, PlayerShop shop)
    {
        int soft_currency_total = 0;
        int soft_currency_count = 0;

        var chest = shop.GetChest(shopItem);
        if (chest == null)
            return soft_currency_total;

        foreach (var r in chest.GetRewards())
        {
            var currencyReward = r.AsCurrencyReward();
            if (currencyReward != null && currencyReward.Currency.type != ResourceType.Gold)
            {
                // Scaled by the app's current profile, not by anything tied to the shop.
                soft_currency_total += currencyReward.GetModifiedRewardAmountAtCurrentLevel();
                soft_currency_count++;
            }
        }

        // An amount is reported only when the chest has exactly one non-Gold currency reward.
        // Example: one SoftCurrency1 reward of 100 at a 1.5 scale gives 150, while two such
        // rewards, or none, give 0.
        var return_value = soft_currency_count == 1 ? soft_currency_total : 0;

        return return_value;
    }

    /// <summary>
    /// The checks run in a fixed order and the first non-null conversion wins, so a proxy that
    /// matches several kinds reports the earliest one, starting with Currency.
    /// </summary>
    public static RewardType GetRewardType(this IRewardProxy reward)
    {
        if (reward.AsCurrencyReward() != null)
            return RewardType.Currency;
        if (reward.AsSkinReward() != null)
            return RewardType.Skin;
        if (reward.AsPlayerBuffReward() != null)
            return RewardType.PlayerBuff;
        if (reward.AsDroneReward() != null)
            return RewardType.Drone;
        if (reward.AsStatReward() != null)
            return RewardType.Stat;
        if (reward.AsVehicleBodyReward() != null)
            return RewardType.VehicleBody;
        if (reward.AsVaultUnlockReward() != null)
            return RewardType.VaultUnlock;
        if (reward.AsSubscriptionReward() != null)
            return RewardType.Subscription;
        return RewardType.Unknown;
    }
}
