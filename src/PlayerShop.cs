/*
 * Tracks one player's shop: which timed offers are showing, when each was shown, which IAP chest
 * tier each is on, and a shared cooldown that must pass before new timed offers are drawn.
 * RefreshShop runs the cycle in a fixed order: it removes expired or hidden records (or advances
 * their tier), draws new weighted-random timed items once the cooldown is over, and then updates
 * the new-offer flag and the repeated special-offer notification. A consumed purchase marks the
 * matching record, starts the cooldown and refreshes. State is loaded from and saved to
 * UserProfileTO, while the ids of special offers already flagged go to a separate JSON file. The
 * constructor subscribes to the profile's event bus, so Dispose must be called to unsubscribe.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.torvinex.pangolin;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.model;
using com.torvinex.pangolin.util;
using Logic.Requirements;
using pangolin.Utility;
using JsonFx.Json;
using RenviDex;
using UnityEngine;

public class PlayerShop : IProfileComponent, IDisposable
{
    public const string HolidayCacheFilename = "PlayerShopHoliday.json";
    public const string MainCacheFilename = "PlayerShop.json";
    public const string PlayerShopLogChannel = "PlayerShop";

    public enum ShopTypeEnum {
        Main,
        Holiday
    }
    
    /// <summary>
    /// Returns a live view of the current dictionary; PopulateFromTO replaces that dictionary, so a
    /// collection taken before loading no longer tracks the shop.
    /// </summary>
    public Dictionary<string, ShopItemRecordTO>.ValueCollection ShopItemRecords { get { return shopItemRecords.Values; } }

    public PlayerProfile Profile {
        get { return profile; }
    }

    /// <summary>
    /// Set when an item activates or an unseen special offer appears, and cleared only by
    /// PlayerHasSeenOffer; PopulateToTO does not save it.
    /// </summary>
    public bool NewOffersAvailable { get; private set; }

    /// <summary>
    /// The cooldown ends at this time plus GetTimeLimitedBundleCooldown seconds; for example, a
    /// start of 12:00 with 3600 seconds ends at 13:00. The default DateTime.MinValue means the
    /// cooldown has already passed.
    /// </summary>
    private DateTime shopCooldownStart;
    private DateTime nextOfferNotification;
    /// <summary>
    /// Arms the repeated special-offer notification; it is cleared once the notification fires or
    /// is reset.
    /// </summary>
    private bool nextOfferNotificationShouldBeShown;
    private readonly string cacheFilename;
    private PlayerProfile profile;
    /// <summary>
    /// When set, replaces the configured cooldown in seconds; null goes back to the config value.
    /// </summary>
    private int? cooldownOverride = null;

    
    private ConfigHandle<GameConfig> configHandle;
    private Dictionary<string, ShopItemRecordTO> shopItemRecords = new Dictionary<string, ShopItemRecordTO>();
    /// <summary>
    /// Filter supplied by the caller; both the activation candidate check and IsShopItemActive
    /// apply it.
    /// </summary>
    private Predicate<ShopItemTemplate> isValidForShop;
    /// <summary>
    /// Special offer ids already flagged as new. They are persisted through the cache file, not the
    /// profile, so an offer is flagged only once per active period.
    /// </summary>
    private List<string> lastSeenShopTemplateIds = new List<string>();
    public readonly ShopTypeEnum ShopType;

    public PlayerShop(PlayerProfile profile, ConfigHandle<GameConfig> configHandle, Predicate<ShopItemTemplate> isValidForShop, string cacheFilename, ShopTypeEnum shopType)
    {
        ShopType = shopType;
        this.cacheFilename = cacheFilename;
        this.isValidForShop = isValidForShop;
        this.configHandle = configHandle;
        this.profile = profile;

        // Both shop types receive this event; HandlePurchaseConsumedEvent limits the
        // purchase-record writes to the main shop.
        profile.EventBus.AddListener<PurchaseConsumedEvent>(HandlePurchaseConsumedEvent);
        // Stored once, so TryActivateItem passes the same delegate instance on every call.
        isPotentialTimeLimitedItem = IsPotentialTimeLimitedItem;
    }

    public void Dispose()
    {
        // Must match the subscription made in the constructor, or the bus keeps calling into a
        // disposed shop.
        profile.EventBus.RemoveListener<PurchaseConsumedEvent>(HandlePurchaseConsumedEvent);
    }


    /// <summary>
    /// Only the first record whose current IAP chest matches both chest id and sku is marked
    /// purchased; purchase records are written whether or not any shop record matched, by the main
    /// shop only, since both shops hear the same event.
    /// </summary>
    private void HandlePurchaseConsumedEvent(PurchaseConsumedEvent @event) {
        foreach (var record in shopItemRecords.Values) {
            var chest = record.GetCurrentIapChest();
            // Only the record's current tier is compared, so after a tier advance the previous
            // tier's chest no longer matches.
            if (chest != null && chest.chest_id == @event.chestId && chest.sku_id == @event.skuId) {
                record.removedBecausePurchased = true;
                // The cooldown starts before the refresh, so ActivateNewItems does not refill the
                // freed slot at once. With a cooldown of 0 the finish time equals now, and a
                // replacement can be drawn in the same refresh.
                EnsureCooldownStarted();
                profile.EventBus.Fire(new ShopItemRemovedEvent {shopItemId = record.shopItemId});
                profile.MarkDirty();
                RefreshShop();
                // RefreshShop can add or remove dictionary entries, so the loop must stop here;
                // advancing the enumerator after a change would throw.
                break;
            }
        }

        if (ShopType != ShopTypeEnum.Main) {
            return;
        }

        if (!string.IsNullOrEmpty(@event.shopItemId)) {
            profile.PurchaseRecords.RecordPurchase(@event.shopItemId, PurchaseRecordType.ShopItem);
        }

        if (!string.IsNullOrEmpty(@event.chestId)) {
            profile.PurchaseRecords.RecordPurchase(@event.chestId, PurchaseRecordType.Chest);
        }
    }

    /// <summary>
    /// Expired records are handled first, so their slots are free and any cooldown has started
    /// before ActivateNewItems counts the active items.
    /// </summary>
    public void RefreshShop() {
        HandleExpiredItems();
        ActivateNewItems();
        CheckShopForNewItems();
        CheckForRepeatedSpecialOfferNotification();
    }

    /// <summary>
    /// Clears only the flag; the seen-id list stays, so offers already flagged are not flagged
    /// again.
    /// </summary>
    public void PlayerHasSeenOffer() {
        NewOffersAvailable = false;
        profile.EventBus.Fire(default(ShopItemNotificationUpdate));
    }

    public void SetCooldownOverride(int? seconds) {
        cooldownOverride = seconds;
    }

    private void CheckForRepeatedSpecialOfferNotification() {
        // A due notification stays armed while no special offer is active, and is retried on each
        // refresh until one is.
        if (nextOfferNotificationShouldBeShown && profile.Time.GetUtcNow() >= nextOfferNotification) {
            bool specialOffersAvailable = false;
            foreach (var item in  GameConfigHandler.Instance.Data.ShopItems) {
                if (IsShopItemActive(item) && item.IsSpecialOffer) {
                    specialOffersAvailable = true;
                    break;
                }
            }

            if (specialOffersAvailable) {
                nextOfferNotificationShouldBeShown = false;
                NewOffersAvailable = true;
                profile.MarkDirty();
                // Re-calculate push notifications, now that we no longer expect them to show the special offer.
                profile.EventBus.Fire(default(ShopItemNotificationUpdate));
            }
        }
    }

    /// <summary>
    /// The result is in seconds and feeds GetShopCooldownFinish.
    /// </summary>
    private int GetTimeLimitedBundleCooldown() {
        if (cooldownOverride.HasValue) return cooldownOverride.Value;
        return GameConfigHandler.Instance.Data.ShopConfig.TimeLimitedBundleCooldown;
    }

    private void ActivateNewItems() {
        var shopConfig = GameConfigHandler.Instance.Data.ShopConfig;

        // Nothing activates while the config is missing or the cooldown is running.
        if (shopConfig != null && profile.Time.GetUtcNow() >= GetShopCooldownFinish()) { // Only create items if "cool-down" has finished.
            var numActiveItems = CountActiveTimedShopItems();
            // For example, a display amount of 3 with 1 active timed item gives 2 draws; a zero or
            // negative result means no draws.
            var numNewItems = shopConfig.TimeLimitedBundleDisplayAmount - numActiveItems;
            if (numNewItems > 0) {
                var anyActivated = false;
                for (int i = 0; i < numNewItems; i++) {
                    // TryActivateItem is placed first so every iteration runs it; with the
                    // operands swapped, || would skip the remaining draws after the first success.
                    anyActivated = TryActivateItem() || anyActivated;
                }
                if (anyActivated) {
                    profile.MarkDirty();
                }
            }
        }
        
    }

    /// <summary>
    /// Shares the same cooldown value as EnsureCooldownStarted, so an override moves the finish
    /// time of a cooldown already running.
    /// </summary>
    public DateTime GetShopCooldownFinish() {
        return shopCooldownStart.AddSeconds(GetTimeLimitedBundleCooldown());
    }

    /// <summary>
    /// Setting the same time again does nothing, even if the flag was already cleared, so it does
    /// not re-arm a notification that was already shown.
    /// </summary>
    public void SetNextOfferNotificationTime(DateTime time) {
        if (nextOfferNotification == time) {
            return;
        }
        nextOfferNotification = time;
        nextOfferNotificationShouldBeShown = true;
        profile.MarkDirty();
    }

    /// <summary>
    /// Does nothing unless a notification is armed, which avoids marking the profile dirty for no
    /// change.
    /// </summary>
    public void ResetNextOfferNotificationTime() {
        if (!nextOfferNotificationShouldBeShown) {
            return;
        }
        nextOfferNotification = DateTime.MinValue;
        nextOfferNotificationShouldBeShown = false;
        profile.MarkDirty();
    }

    /// <summary>
    /// Only special offers are tracked. An active, unseen offer raises the flag once, and an
    /// inactive offer is removed from the list so it is flagged again if it returns.
    /// </summary>
    private void CheckShopForNewItems() {
        foreach (ShopItemTemplate shopItemTemplate in GameConfigHandler.Instance.Data.ShopItems) {
            // Remove it from the seen list if it's redundant
            if (shopItemTemplate.IsSpecialOffer) {
                bool isShopItemActive = IsShopItemActive(shopItemTemplate);
                bool isSeen = lastSeenShopTemplateIds.Contains(shopItemTemplate.Id);
                if (!isSeen && isShopItemActive) {
                    NewOffersAvailable = true;
                    lastSeenShopTemplateIds.Add(shopItemTemplate.Id);
                } else if (isSeen && !isShopItemActive) {
                    lastSeenShopTemplateIds.Remove(shopItemTemplate.Id);
                }
            }
        }
    }

    private bool TryActivateItem() {
        var allPossible = GameConfigHandler.Instance.Data.ShopItems;
        // Chooses from all shop items using Weighting as the weight, filtered by
        // IsPotentialTimeLimitedItem; a null result is treated as no eligible item.
        var selected = ArrayRandom.SelectWeighted(allPossible, template => template.Weighting, isPotentialTimeLimitedItem);
        var anyActivated = selected != null;
        if (anyActivated) {
            ActivateItem(selected);
        }
        return anyActivated;
    }


    /// <summary>
    /// A candidate must be timed, pass the shop filter and the visibility requirements, and not
    /// already be running. Purchased or expired records still in the dictionary therefore qualify,
    /// and each successful draw becomes ineligible for the next draw in the same loop.
    /// </summary>
    private bool IsPotentialTimeLimitedItem(ShopItemTemplate si) {
        return si.Duration > 0 && isValidForShop(si) && Requirements.AreValid(si.VisibleRequirement, profile, si)
                                  && !IsCurrentlyActiveTimeLimitedItem(si);
    }

    private void ActivateItem(ShopItemTemplate template) {
        // chestIndex is not reset here, so a record already in the dictionary keeps its tier when
        // it is re-activated.
        var record = shopItemRecords.Ensure(template.Id);
        // The show date, stored as DateTime.ToBinary, starts the expiry timer of Duration seconds.
        record.showDate = profile.Time.GetUtcNow().ToBinary();
        record.shopItemId = template.Id;
        // Clears the purchased mark so IsCurrentlyActiveTimeLimitedItem counts the item as live
        // again.
        record.removedBecausePurchased = false;
        NewOffersAvailable = true;

        Logger.InfoCh(PlayerShopLogChannel, "Activated shop item", record.shopItemId, record.chestIndex, DateTime.FromBinary(record.showDate));

        profile.EventBus.Fire(new ShopItemActivatedEvent {shop = this, shopItemId = template.Id});
    }

    /// <summary>
    /// A polling entry point. Each condition triggers its own refresh, so both can run in one call;
    /// with no records, GetNextExpiryTime is MaxValue and only the cooldown check can fire.
    /// </summary>
    public void CheckShopUpdate() {
        if (profile.Time.GetUtcNow() >= GetNextExpiryTime()) {
            RefreshShop();
        }

        if (profile.Time.GetUtcNow() >= GetShopCooldownFinish()) {
            RefreshShop();
        }
    }

    [ThreadStatic]
    private static List<KeyValuePair<string, ShopItemRecordTO>> recordsTemp;

    private void HandleExpiredItems() {
        if (recordsTemp == null) recordsTemp = new List<KeyValuePair<string, ShopItemRecordTO>>();
        // Snapshots the entries, so records can be removed from the dictionary while the loop
        // below runs.
        foreach (var pair in shopItemRecords) {
            recordsTemp.Add(pair);
        }
        foreach (var pair in recordsTemp) {
            var template = GameConfigHandler.Instance.Data.GetShopItemById(pair.Key);
            if (template != null) {
                var record = pair.Value;
                var showDate = DateTime.FromBinary(record.showDate);
                // A show date of MinValue marks a record reset by a tier advance, and it is
                // skipped until it is re-activated. For example, an item with Duration 86400 shown
                // at 10:00 expires at 10:00 the next day.
                if (template.Duration > 0 && showDate > DateTime.MinValue 
                    && profile.Time.GetUtcNow() >= showDate.AddSeconds(template.Duration)) {
                    // Should this item be limited to one expiry and then disappear?
                    if (template.IapChest != null && template.IapChest.Length > 1) {
                        // Move to next-level:
                        record.showDate = DateTime.MinValue.ToBinary();
                        // With 3 tiers the index goes 0, 1, 2 and then stays at 2.
                        record.chestIndex = Mathf.Clamp(record.chestIndex + 1, 0, template.IapChest.Length - 1);
                        Logger.InfoCh(PlayerShopLogChannel, "Shop item expired. Chest index is now:", record.chestIndex, record.shopItemId);
                    } else {
                        // With one tier or none, the record is dropped, so a later activation
                        // creates a fresh record.
                        shopItemRecords.Remove(pair.Key);
                    }
                    EnsureCooldownStarted();
                    profile.MarkDirty();
                    profile.EventBus.Fire(new ShopItemRemovedEvent {shopItemId = pair.Key});
                }

                // Checked for every record with a template, timed or not, including records just
                // handled above; removal for visibility starts no cooldown.
                if (!Requirements.AreValid(template.VisibleRequirement, profile, template)) {
                    shopItemRecords.Remove(pair.Key);
                    profile.MarkDirty();
                    profile.EventBus.Fire(new ShopItemRemovedEvent {shopItemId = pair.Key});
                }
            } else {
                // A record whose template is no longer in the config is dropped.
                shopItemRecords.Remove(pair.Key);
                profile.MarkDirty();
                profile.EventBus.Fire(new ShopItemRemovedEvent {shopItemId = pair.Key});
            }
        }
        // Cleared so the next call on this thread starts from an empty snapshot.
        recordsTemp.Clear();
    }

    private void EnsureCooldownStarted() {
        // Just in-case we got more cool-downs at once.
        if (profile.Time.GetUtcNow() >= GetShopCooldownFinish()) {
            shopCooldownStart = profile.Time.GetUtcNow();
            Logger.InfoCh(PlayerShopLogChannel, "Starting shop cooldown ", shopCooldownStart, TimeSpan.FromSeconds(GetTimeLimitedBundleCooldown()));
        } else {
            Logger.InfoCh(PlayerShopLogChannel, "Cooldown already in progress, not changing cooldown.");
        }
    }


    public void PopulateFromTO(UserProfileTO userProfile) {
        shopCooldownStart = DateTime.FromBinary(userProfile.ShopCooldownStart);
        Logger.InfoCh(PlayerShopLogChannel, "Shop loaded. cooldown started at:", shopCooldownStart);
        nextOfferNotification = DateTime.FromBinary(userProfile.ShopNextOfferNotification);
        nextOfferNotificationShouldBeShown = userProfile.ShopNextOfferNotificationShown;
        // Replaces the dictionary, keyed by each record's shopItemId; a later record with the same
        // id overwrites an earlier one.
        shopItemRecords = new Dictionary<string, ShopItemRecordTO>();
        foreach (var record in userProfile.ShopItemRecords) {
            shopItemRecords[record.shopItemId] = record;
            Logger.InfoCh(PlayerShopLogChannel, "id", record.shopItemId, "show date", DateTime.FromBinary(record.showDate), "chest index", record.chestIndex);
        }
        LoadShopCache();
    }

    private void LoadShopCache() {
        // Starts empty, so a missing, empty or unreadable file leaves no seen ids and every active
        // special offer is flagged again.
        lastSeenShopTemplateIds = new List<string>();
        string filePath = Path.Combine(Application.persistentDataPath, cacheFilename);
        try {
            if (!File.Exists(filePath)) {
                return;
            }

            string jsonString = File.ReadAllText(filePath);
            if (string.IsNullOrEmpty(jsonString)) {
                return;
            }

            var ids = JsonReader.Deserialize<string[]>(jsonString);
            lastSeenShopTemplateIds.AddRange(ids);
        } catch (Exception ex) {
            // Read and parse errors, including a null result passed to AddRange, are logged and
            // not rethrown.
            Logger.WarnCh(PlayerShopLogChannel, "Exception when reading from shop cache:", ex.Message);
        }
    }

    public void PopulateToTO(UserProfileTO userProfile) {
        userProfile.ShopNextOfferNotification = nextOfferNotification.ToBinary();
        userProfile.ShopNextOfferNotificationShown = nextOfferNotificationShouldBeShown;
        userProfile.ShopCooldownStart = shopCooldownStart.ToBinary();
        // Copies the references into a new array; the record objects themselves are shared with
        // this shop.
        userProfile.ShopItemRecords = shopItemRecords.Values.ToArray();
        // The seen-id file is rewritten on every profile save.
        SaveShopCache();
    }

    private void SaveShopCache() {
        try {
            string idList = JsonWriter.Serialize(lastSeenShopTemplateIds);
            string path = Path.Combine(Application.persistentDataPath, cacheFilename);
            File.WriteAllText(path, idList);
        }
        catch (Exception ex) {
            Logger.WarnCh(PlayerShopLogChannel, "Exception when saving shop cache:", ex.Message);
        }
    }

    /// <summary>
    /// Date requirements on the visibility requirements take precedence: the result is the end date
    /// of the first one containing now, or MinValue if none does. Without date requirements it is
    /// show date plus Duration; an item without a record gives MinValue.
    /// </summary>
    public DateTime GetExpiryTime(ShopItemTemplate shopItem) {
        var now = profile.Time.GetUtcNow();
        ShopItemRecordTO record;
        if (shopItemRecords.TryGetValue(shopItem.Id, out record)) {
            // A static list shared by all instances, cleared before each use.
            TempDateTimeRequirementHelperList.Clear();
            Requirements.FindAllRequirementsOfType<DateTimeRequirement>(shopItem.VisibleRequirement, TempDateTimeRequirementHelperList);
            if (TempDateTimeRequirementHelperList.Count > 0) {
                for (int i = 0; i < TempDateTimeRequirementHelperList.Count; i++) {
                    var dtRequirement = TempDateTimeRequirementHelperList[i];
                    if (dtRequirement.ContainsDate(now)) {
                        return dtRequirement.EndDate;
                    }
                }
                return DateTime.MinValue;
            } else {
                return DateTime.FromBinary(record.showDate) + TimeSpan.FromSeconds(shopItem.Duration);
            }
        }
        return DateTime.MinValue;
    }

    /// <summary>
    /// The earliest show date plus Duration across all records, including purchased ones and ones
    /// reset to MinValue; MaxValue if there are none.
    /// </summary>
    public DateTime GetNextExpiryTime() {
        DateTime nextExpiryTime = DateTime.MaxValue;
        foreach (var pair in shopItemRecords) {
            var record = pair.Value;
            var template = GameConfigHandler.Instance.Data.GetShopItemById(record.shopItemId);
            if (template != null) {
                DateTime expiryTime = DateTime.FromBinary(record.showDate) + TimeSpan.FromSeconds(template.Duration);
                if (expiryTime < nextExpiryTime) {
                    nextExpiryTime = expiryTime;
                }
            }
        }
        return nextExpiryTime;
    }

    public InAppPurchaseChestTemplate GetIapChestTemplate(ShopItemTemplate shopItem) {
        if (shopItem.IapChest == null || shopItem.IapChest.Length == 0) return null;
        int index = 0;

        ShopItemRecordTO record;
        if (shopItemRecords.TryGetValue(shopItem.Id, out record)) {
            // Clamped so a stale index survives a config with fewer tiers; for example, index 4
            // with 2 tiers reads tier 1. An item with no record uses tier 0.
            index = Mathf.Clamp(record.chestIndex, 0, shopItem.IapChest.Length - 1);
        }
        var result = shopItem.IapChest[index];
        if (result == null) {
            // A null tier is logged but still returned, so callers must handle null.
            Logger.ErrorCh(PlayerShopLogChannel, 29, "Shop item had null IapChest entry in slot:", index, shopItem.Id);
        }
        return result;
    }

    /// <summary>
    /// Checks, in order: the shop filter, a running timed record (untimed items skip this), whether
    /// the chest can be consumed, active subscriptions and visibility. The first failed check
    /// returns false.
    /// </summary>
    public bool IsShopItemActive(ShopItemTemplate template) {
        if (!isValidForShop(template)) {
            return false;
        }

        if (template.Duration > 0 && !IsCurrentlyActiveTimeLimitedItem(template)) {
            return false;
        }

        // The chest cannot be consumed
        var chest = GetChest(template);
        if (chest != null && !profile.RewardCounter.CanConsumeChest(chest)) {
            return false;
        }

        // Does shop item have sub reward already active?
        foreach (InAppPurchaseChestTemplate iapchest in template.IapChest ?? new InAppPurchaseChestTemplate[0]) {
            foreach (Reward r in iapchest.chest.Rewards) {
                ISubscriptionReward chestSubReward = r.AsSubscriptionReward();
                if (chestSubReward != null &&
                    App.Instance.Profile.Subscriptions.IsSubscriptionConfigActive(chestSubReward.SubscriptionConfigId)) {
                    return false;
                }
            }
        }

        if (!Requirements.AreValid(template.VisibleRequirement, App.Instance.Profile, template)) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Live means a record exists, is not marked purchased, and now is before show date plus
    /// Duration.
    /// </summary>
    private bool IsCurrentlyActiveTimeLimitedItem(ShopItemTemplate template) {
        ShopItemRecordTO record;
        if (shopItemRecords.TryGetValue(template.Id, out record)) {
            if (record.removedBecausePurchased) {
                return false;
            }

            var expired =
                profile.Time.GetUtcNow() >= DateTime.FromBinary(record.showDate).AddSeconds(template.Duration);
            if (expired) {
                return false;
            }

            return true;
        }

        return false;
    }

    public int CountActiveTimedShopItems() {
        int count = 0;
        foreach (var template in GameConfigHandler.Instance.Data.ShopItems) {
            if (template.Duration <= 0) continue; //-- Only count the timed ones.
            // This visibility check repeats the one inside IsShopItemActive, so the result is the
            // same as IsShopItemActive alone.
            var visible = Requirements.AreValid(template.VisibleRequirement, profile, template);
            if (visible && IsShopItemActive(template)) {
                count++;
            }
        }
        return count;
    }

    private static List<DateTimeRequirement> TempDateTimeRequirementHelperList = new List<DateTimeRequirement>();

    /// <summary>
    /// Search the shop items for one that provides at least <code>requiredQuantity</code>
    /// of <code>resource</code>, but the fewest quantity above requiredQuantity.
    /// </summary>
    public ShopItemTemplate GetFirstInsufficientFundsItem(ResourceType resource, int requiredQuantity)
    {
        // find all sale items to see if any contain the currency rewards
        ShopItemTemplate bestCandidateTemplate = null;
        // -1 means no candidate yet; real excess values are never negative.
        int candidateExcess = -1;

        foreach (var itemTemplate in GameConfigHandler.Instance.Data.ShopItems)
        {
            var candidateQuantity =
                ProvidesOverRequiredQuantity(itemTemplate, resource, requiredQuantity);
            if (candidateQuantity < 0) continue;
            if (candidateExcess == -1 || candidateQuantity < candidateExcess)
            {
                bestCandidateTemplate = itemTemplate;
                candidateExcess = candidateQuantity;
                // An exact match cannot be beaten, so the search stops. For example, needing 100
                // with offers of 150 and 120 returns the 120 item, with an excess of 20.
                if (candidateExcess == 0) return bestCandidateTemplate;
            }
        }

        return bestCandidateTemplate;
    }

    // returns (amount of currency gained)-(amount needed) if valid upsell, -1 otherwise
    private int ProvidesOverRequiredQuantity(ShopItemTemplate shopItemTemplate, ResourceType resource, int requiredQuantity)
    {
        // Only active items flagged as insufficient-funds upsells qualify.
        if (!shopItemTemplate.IsInsufficientFundsUpsell ||
            !IsShopItemActive(shopItemTemplate))
            return -1;

        var prospectiveChest = GetChest(shopItemTemplate);

        // The unconditional break means only the first reward is examined; currency further down
        // the list is ignored.
        foreach (var reward in prospectiveChest.Rewards)
        {
            // if currency reward
            if (reward is CurrencyReward)
            {
                var costReward = (CurrencyReward)reward;
                // The reward amount is adjusted to the player's current level before it is
                // compared.
                var adjustedAmount = RewardUtil.GetModifiedRewardAmountAtCurrentLevel(costReward, profile);
                if (costReward.Currency.type == resource &&
                    adjustedAmount >= requiredQuantity)
                    return adjustedAmount - requiredQuantity;
            }
            break;
        }

        return -1;
    }

    internal PlayerProfile.BuyResult BuyShopItem(ShopItemTemplate itemTemplate, OpTypes op, string trafficSource, bool triggeredExternally = false)
    {
        // Apple Music upsells skip the cost check and the purchase entirely.
        if(itemTemplate.IsAppleMusicUpsell) {
            SAAppleMusic.RequestAppleMusicAuthOrUpsell();
            return PlayerProfile.BuyResult.AppleMusicRequest;
        }
        
        if (!profile.Resources.CanAfford(itemTemplate.Cost))
        {
            return PlayerProfile.BuyResult.Error_CannotAfford;
        }

        // Any other op only checks affordability. For real purchases the cost is spent first; a
        // plain chest is awarded at once, while an IAP chest only starts a store purchase, which
        // is settled later through PurchaseConsumedEvent.
        if (op == OpTypes.Real)
        {
            profile.Resources.Spend(itemTemplate.Cost, RewardTerminal.Shop);
            if (itemTemplate.Chest != null) {
                profile.Rewards.AwardChest(itemTemplate.Chest, "ShopItem", RewardTerminal.Shop, true, true);
                PangolinAnalytics.TrackIGPurchase(itemTemplate);
            } else {
                var iapChestTemplate = GetIapChestTemplate(itemTemplate);
                if (iapChestTemplate != null) {
                    PangolinIAP.StartPurchase(iapChestTemplate, trafficSource, itemTemplate, triggeredExternally);
                }
            } 
        }

        return PlayerProfile.BuyResult.Success;
    }

    /// <summary>
    /// A plain Chest takes precedence over the current IAP tier's chest.
    /// </summary>
    public ChestTemplate GetChest(ShopItemTemplate shopItem) {
        var iapChest = GetIapChestTemplate(shopItem);
        if (shopItem.Chest != null) {
            return shopItem.Chest;
        }
        if (iapChest != null) {
            return iapChest.chest;
        }
        return null;
    }

    /// <summary>
    /// Assigned in the constructor from IsPotentialTimeLimitedItem.
    /// </summary>
    private Predicate<ShopItemTemplate> isPotentialTimeLimitedItem;
}
