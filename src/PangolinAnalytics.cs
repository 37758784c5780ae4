/*
 * Builds and sends the game's analytics events. Each public Track method fills a fresh
 * string-to-object dictionary with event-specific "attributes:" keys, calls shared Add helpers
 * that stamp application, client, attribution, testing-variant, race or vehicle fields, and passes
 * the result to Analytics.TrackEvent under a dotted event name. Every helper writes through the
 * dictionary indexer, so a later write to the same key replaces an earlier one, and call order
 * decides which value is sent when keys collide. Most helpers read global state from App.Instance
 * and GameConfigHandler.Instance at call time. Account-migration events raised before Analytics
 * has started are queued in a static list, and StartSession replays them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OnePF;
using TorviNex;
using UnityEngine;
using com.torvinex.matterform;
using com.torvinex.pangolin;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;
using Raksha;
using RakshaUnity;
using TorviNex.Pangolin.Flags;
using com.torvinex.pangolin.Model.Profile;
using com.torvinex.rpc.userservice;
using raksha;

public class PangolinAnalytics
{
    /// <summary>
    /// UTC time that TrackSessionStart records right after the session.start event is sent. It
    /// keeps its default value until that first call.
    /// </summary>
    public static DateTime SessionStartTime;

    public static void Init()
    {
    }

    /// <summary>
    /// Reads the id from the Analytics singleton on every call, so the value follows whatever
    /// session that object holds at the time.
    /// </summary>
    public static Guid GetSessionId()
    {
        return Analytics.GetInstance().SessionId;
    }

    /// <summary>
    /// Passes the result of GetServerOrLocalClide and the same version literal that
    /// AddApplicationParameters sends. Keep the two literals matching when the version changes.
    /// </summary>
    protected virtual void DoOnLoggedIn()
    {
        PlayerProfile profile = App.Instance.Profile;
        AnalyticsLoggerManager.instance.OnLoggedIn(profile.GetServerOrLocalClide(), "1.43.1.6360");
    }

    /// <summary>
    /// Adds the attribution id and provider name only when the APPSFLYERENABLED config flag is on.
    /// Otherwise the dictionary is left untouched and events carry no attribution keys.
    /// </summary>
    static public void AddAttributionParameters(Dictionary<string, object> parameters)
    {
        if (AppConfig.APPSFLYERENABLED)
        {
            parameters["attribution:id"] = AppsFlyer.getAppsFlyerId();
            parameters["attribution:provider"] = "AppsFlyer";
        }
    }

    /// <summary>
    /// Returns a fixed literal, and every event's application:app_id comes from here.
    /// </summary>
    static public string GetAppId()
    {
        var appId = "YOUR_ANALYTICS_APP_ID";

        return appId;
    }

    /// <summary>
    /// Stamps the application-level fields on every event that calls it. The version and title are
    /// literals, while the config version, Unity version and package identifier are read live, so a
    /// config reload changes config_version on later events.
    /// </summary>
    static public void AddApplicationParameters(Dictionary<string, object> parameters)
    {
        parameters["application:app_id"] = GetAppId();
        parameters["application:app_version"] = "1.43.1.6360";
        parameters["application:config_version"] = GameConfigHandler.Instance.Version;
        parameters["application:unity_version"] = Application.unityVersion;
        parameters["application:package_name"] = Application.identifier;
        parameters["application:title"] = "Fastlane: Road to Revenge";
    }

    static public void AddClientParameters(Dictionary<string, object> parameters)
    {
        // Adds nothing at all when App.Instance is null. When only the profile is null, the two
        // player ids are skipped but the connection field is still written.
        if (App.Instance != null)
        {
            var playerProfile = App.Instance.Profile;
            if (playerProfile != null)
            {
                parameters["client:player_id"] = playerProfile.ServerClide;
                parameters["client:player_local_id"] = playerProfile.LocalClide;
            }

            // The network state name is lower-cased, so a state named Connected is sent as
            // "connected". With no network object, the literal "NetworkNotInitialised" is sent as
            // is.
            parameters["client:connection"] = App.Instance.Network != null ? App.Instance.Network.State.ToString().ToLower() : "NetworkNotInitialised" ;
        }
    }

    /// <summary>
    /// Parses A/B test variants out of the config version string. Everything after the first '+' is
    /// split on ';', and each "name=variant" part becomes a small dictionary. For a version
    /// "7+color=red;size=large" the result is an array of two entries: {name: color, variant: red}
    /// and {name: size, variant: large}.
    /// </summary>
    static public void AddTestingParameters(Dictionary<string, object> parameters)
    {
        var variantPropertiesPart = GameConfigHandler.Instance.Data.GetVersion();
        var plusIndex = variantPropertiesPart.IndexOf('+');
        // With no '+', or with '+' as the last character, root:testing is not set at all rather
        // than set to an empty array.
        if (plusIndex != -1 && plusIndex + 1 < variantPropertiesPart.Length)
        {
            var variantProperties = variantPropertiesPart.Substring(plusIndex + 1);
            var variantPropertiesSplit = variantProperties.Split(';');

            // Empty parts from doubled or trailing ';' are dropped. Parts whose '=' split does not
            // give exactly two pieces are skipped, so "a=b=c" and "flag" are ignored, while
            // "flag=" yields an entry with an empty variant.
            parameters["root:testing"] =
                variantPropertiesSplit.Where(variantPart => variantPart.Length > 0)
                    .Select(variantPart => variantPart.Split('='))
                    .Where(variantSplitArray => variantSplitArray.Length == 2)
                    .Select(variantSplitArray => new Dictionary<string, object>
                    {
                        {"name", variantSplitArray[0]},
                        {"variant", variantSplitArray[1]}
                    })
                    .ToArray();
        }
    }

    /// <summary>
    /// Reports the current vehicle's template id and per-slot upgrade levels, then the player-wide
    /// item upgrades, all as strings. It reads App.Instance.Profile and the garage's current
    /// vehicle directly, so it needs a loaded profile with a current vehicle.
    /// </summary>
    static public void AddVehicleParameters(Dictionary<string, object> parameters)
    {
        PlayerProfile player = App.Instance.Profile;
        VehicleProfileTO vehicle = player.Garage.CurrentVehicle;
        VehicleTemplate equippedVehicle = GameConfigHandler.Instance.Data.GetPlayerVehicleDatabaseById(vehicle.Template);
        parameters["attributes:vehicle_id"] = equippedVehicle.id;
        parameters["attributes:main_weapon_1_level"] = vehicle.GetUpgradeLevel(UpgradeType.MAIN_WEAPON_1).ToString();
        parameters["attributes:main_weapon_2_level"] = vehicle.GetUpgradeLevel(UpgradeType.MAIN_WEAPON_2).ToString();
        parameters["attributes:side_weapon_1_level"] = vehicle.GetUpgradeLevel(UpgradeType.SIDE_WEAPON_1).ToString();
        parameters["attributes:side_weapon_2_level"] = vehicle.GetUpgradeLevel(UpgradeType.SIDE_WEAPON_2).ToString();
        parameters["attributes:side_weapon_3_level"] = vehicle.GetUpgradeLevel(UpgradeType.SIDE_WEAPON_3).ToString();
        parameters["attributes:armor_level"] = vehicle.GetUpgradeLevel(UpgradeType.ARMOR).ToString();
        // These levels come from the profile's ItemUpgrades rather than from the vehicle, so they
        // are the same whichever vehicle is equipped.
        parameters["attributes:nitro_level"] = player.ItemUpgrades.GetUpgradeLevel(UpgradeType.NITRO).ToString();
        parameters["attributes:magnet_level"] = player.ItemUpgrades.GetUpgradeLevel(UpgradeType.MAGNET).ToString();
        parameters["attributes:repair_level"] = player.ItemUpgrades.GetUpgradeLevel(UpgradeType.REPAIR).ToString();
        parameters["attributes:score_multiplier_level"] = player.ItemUpgrades.GetUpgradeLevel(UpgradeType.SCORE).ToString();
        parameters["attributes:double_fire_level"] = player.ItemUpgrades.GetUpgradeLevel(UpgradeType.DOUBLEFIRE).ToString();

        // The three transformation vehicles are taken by fixed positions 0, 1 and 2 in
        // TransformationVehicleDatabase and reported under talon, vulcan and tempest. Reordering
        // that database changes which level lands under which key, and a database with fewer than
        // three entries throws here.
        VehicleProfileTO talonVehicle =
            player.Garage.GetVehicleTo(GameConfigHandler.Instance.Data.TransformationVehicleDatabase[0]);
        parameters["attributes:talon_level"] = talonVehicle.GetUpgradeLevel(UpgradeType.SPECIAL_WEAPON).ToString();
        
        VehicleProfileTO vulcanVehicle =
           player.Garage.GetVehicleTo(GameConfigHandler.Instance.Data.TransformationVehicleDatabase[1]);
        parameters["attributes:vulcan_level"] = vulcanVehicle.GetUpgradeLevel(UpgradeType.SPECIAL_WEAPON).ToString();
        
        VehicleProfileTO tempestVehicle =
           player.Garage.GetVehicleTo(GameConfigHandler.Instance.Data.TransformationVehicleDatabase[2]);
        parameters["attributes:tempest_level"] = tempestVehicle.GetUpgradeLevel(UpgradeType.SPECIAL_WEAPON).ToString();
    }

    /// <summary>
    /// Adds the race snapshot shared by race.end and race.death: scores, pickups, kills, continues,
    /// premium spent, selected boosts, resource and vault balances, mode, leaderboard result and
    /// vehicle look. Most values are converted to strings, but the league multiplier is stored as
    /// its raw value.
    /// </summary>
    static public void AddCommonRaceParameters(GameSessionModel gameSession, Dictionary<string, object> parameters)
    {
        var entryTemplate = GameConfigHandler.Instance.GetLeagueRoomEntry(gameSession.Player);
        // The multiplier key is left out when no league room entry is found for the player.
        if (entryTemplate != null)
        {
            parameters["attributes:race_league_multiplier"] = entryTemplate.multiplier;
        }

        parameters["attributes:race_id"] = gameSession.RaceID.ToString();
        parameters["attributes:player_level"] = gameSession.Player.Resources.Get(ResourceType.USER_LEVEL).ToString();
        parameters["attributes:race_league"] = gameSession.Player.LeagueTier.ToString();
        parameters["attributes:race_position_start"] = gameSession.Player.LeaguePosition.ToString();
        parameters["attributes:race_time"] = gameSession.DriveTime.ToString();
        parameters["attributes:race_total_score"] = gameSession.ScoreTracking.TotalScore.ToString();
        parameters["attributes:race_distance_score"] = gameSession.ScoreTracking.DistanceScore.ToString();
        parameters["attributes:race_kill_score"] = gameSession.ScoreTracking.KillScore.ToString();
        parameters["attributes:race_bonus_score"] = gameSession.ScoreTracking.BonusScore.ToString();
        parameters["attributes:race_pickup_transformations"] = gameSession.Player.Stats.Get(StatType.TRANSFORMATION_CAPACITY, StatScopeType.THIS_RACE).ToString();
        parameters["attributes:race_pickup_speed_boost"] = gameSession.Player.Stats.Get(StatType.ELECTRO_CAPACITY, StatScopeType.THIS_RACE).ToString();
        parameters["attributes:race_pickup_score_multiplier"] = gameSession.Player.Stats.Get(StatType.SCORE_X2_CAPACITY, StatScopeType.THIS_RACE).ToString();
        parameters["attributes:vehicles_destroyed"] = gameSession.Player.Stats.Get(StatType.VEHICLES_DESTROYED, StatScopeType.THIS_RACE).ToString();
        parameters["attributes:rivals_destroyed"] = gameSession.Player.Stats.Get(StatType.RIVALS_DESTROYED, StatScopeType.THIS_RACE).ToString();
        parameters["attributes:race_league_boss_defeated"] = gameSession.LeaguePromotionBossDefeated.ToString();

        parameters["attributes:race_last_obstacle"] = gameSession.LastObstacleSpawned.ToString();
        parameters["attributes:race_last_obstacle_time"] = gameSession.LastObstacleSpawnTime.ToString();
        parameters["attributes:race_continues_used"] = gameSession.ContinueCount.ToString();
        parameters["attributes:race_premium_spent"] = gameSession.PremiumSpent.ToString();

        // Each boost flag is the literal "True" or "False", depending on whether that quantity
        // resource is selected for the race. The player's remaining balance of the same resource
        // is reported next to it below.
        parameters["attributes:boost_megaboost"] = gameSession.Player.RaceBoosts.IsSelectedByQuantityResource(ResourceType.MEGA_CAPACITY) ? "True" : "False";
        parameters["attributes:boost_startnitro"] = gameSession.Player.RaceBoosts.IsSelectedByQuantityResource(ResourceType.ELECTRO_CAPACITY) ? "True" : "False";
        parameters["attributes:boost_xpdoubler"] = gameSession.Player.RaceBoosts.IsSelectedByQuantityResource(ResourceType.XP_2X_CAPACITY) ? "True" : "False";
        parameters["attributes:balance_megaboost"] = gameSession.Player.Resources.Get(ResourceType.MEGA_CAPACITY).ToString();
        parameters["attributes:balance_startnitro"] = gameSession.Player.Resources.Get(ResourceType.ELECTRO_CAPACITY).ToString();
        parameters["attributes:balance_xpdoubler"] = gameSession.Player.Resources.Get(ResourceType.XP_2X_CAPACITY).ToString();
        parameters["attributes:ig_cash_balance"] = gameSession.Player.Resources.Get(ResourceType.SOFT_CURRENCY).ToString();
        parameters["attributes:ig_fuel_balance"] = gameSession.Player.Resources.Get(ResourceType.FUEL).ToString();
        parameters["attributes:ig_gem_balance"] = gameSession.Player.Resources.Get(ResourceType.HARD_CURRENCY).ToString();
        parameters["attributes:ig_xp_balance"] = gameSession.Player.Resources.Get(ResourceType.XP).ToString();
        parameters["attributes:ig_holidayfuel_balance"] = gameSession.Player.Resources.Get(ResourceType.HOLIDAY_FUEL).ToString();
        parameters["attributes:ig_holidayfuelpersistent_balance"] = gameSession.Player.Resources.Get(ResourceType.HOLIDAY_FUEL_PERSISTENT).ToString();        
        parameters["attributes:ig_holidaycash_balance"] = gameSession.Player.Resources.Get(ResourceType.HOLIDAY_COINS).ToString();        
        parameters["attributes:ig_vault_gem_balance"] = gameSession.Player.Vault.Get(ResourceType.HARD_CURRENCY).ToString();
        // Any non-null holiday config marks the race as holiday; otherwise the race is reported as
        // league.
        parameters["attributes:race_mode"] = gameSession.Settings.HolidayConfig != null ? "holiday" : "league";

        ILeaderboardModel leaderboard = gameSession.Settings.LeaderboardModel;
        // The leaderboard score needs both the model and its settings. The end position also needs
        // the entry list, so a race can report a score without a position.
        if (leaderboard != null && leaderboard.Settings != null)
        {
            long score = gameSession.Player.Stats.Get(leaderboard.Settings.ScoreStat);
            parameters["attributes:race_leaderboard_score"] = score.ToString();
            if (leaderboard.Entries != null)
            {
                int rank = GetRankForScore(leaderboard.Entries, score);
                parameters["attributes:race_position_end"] = rank.ToString();
            }
        }

        VehicleProfileTO vehicleDefinition = gameSession.PlayerVehicle.Definition;
        // Body takes priority over paint. Body 3 gives "body_3", while body 0 with livery 2 and
        // skin 5 gives "paint_2_5".
        if (vehicleDefinition.CurrentBody != 0)
        {
            parameters["attributes:vehicle_visuals"] = "body_" + vehicleDefinition.CurrentBody;
        }
        else
        {
            parameters["attributes:vehicle_visuals"] = "paint_" + vehicleDefinition.CurrentLivery + "_" + vehicleDefinition.CurrentSkin;
        }

    }

    /// <summary>
    /// Returns the 1-based rank the score would take: the index of the first entry whose score it
    /// strictly beats, plus one. With entry scores 500, 300 and 100, a score of 350 stops at index
    /// 1 and returns 2. A score of exactly 300 does not beat 300, so it moves on and returns 3,
    /// which means ties rank behind. The result matches a real ranking only when entries run from
    /// highest score down.
    /// </summary>
    private static int GetRankForScore(List<LeagueRoomEntryModel> entries, long score)
    {
        for (var i = 0; i < entries.Count; i++)
        {
            var entryModel = entries[i];
            if (score > entryModel.Score)
            {
                return i + 1;
            }
        }
        // Reached when the score beats no entry. An empty list gives 1, and a score below all
        // three entries in the example above gives 4.
        return entries.Count + 1;
    }

    /// <summary>
    /// Sends session.start with application, client, attribution and testing fields, then records
    /// the start time. The time is taken after TrackEvent returns, so it is slightly later than the
    /// event itself.
    /// </summary>
    static public void TrackSessionStart()
    {
        var eventName = "session.start";
        var parameters = new Dictionary<string, object>();
        AddApplicationParameters(parameters);
        AddClientParameters(parameters);
        AddAttributionParameters(parameters);
        AddTestingParameters(parameters);
        Analytics.TrackEvent(eventName, parameters);
        SessionStartTime = DateTime.UtcNow;
    }

    /// <summary>
    /// Sends the same field set as session.start, plus whatever Analytics.AddSessionEndParameters
    /// adds. Those are added last, so their keys win on any collision.
    /// </summary>
    static public void TrackSessionEnd()
    {
        var eventName = "session.end";
        var parameters = new Dictionary<string, object>();
        AddApplicationParameters(parameters);
        AddClientParameters(parameters);
        AddAttributionParameters(parameters);
        AddTestingParameters(parameters);
        Analytics.AddSessionEndParameters(parameters);
        Analytics.TrackEvent(eventName, parameters);
    }

    /// <summary>
    /// The page name is written first, and the helpers add their keys after it.
    /// </summary>
    static public void TrackAppView(string appFunnelPage)
    {
        var eventName = "app.view";
        var parameters = new Dictionary<string, object>();
        parameters["attributes:app_funnel_page"] = appFunnelPage;
        AddApplicationParameters(parameters);
        AddClientParameters(parameters);
        Analytics.TrackEvent(eventName, parameters);
    }

    static public void TrackAppCrash()
    {
        var eventName = "app.crash";
        var parameters = new Dictionary<string, object>();
        AddApplicationParameters(parameters);
        AddClientParameters(parameters);
        Analytics.TrackEvent(eventName, parameters);
    }

    /// <summary>
    /// TrackAdOffer, TrackAdStart and TrackAdComplete differ only in event name, and all three
    /// build their payload through TrackAd.
    /// </summary>
    static public void TrackAdOffer(AdsType type, long timeRemaining, string reward)
    {
        var eventName = "ad.offer";

        TrackAd(eventName, type, timeRemaining, reward);
    }

    static public void TrackAdStart(AdsType type, long timeRemaining, string reward)
    {
        var eventName = "ad.start";

        TrackAd(eventName, type, timeRemaining, reward);
    }

    static public void TrackAdComplete(AdsType type, long timeRemaining, string reward)
    {
        var eventName = "ad.complete";

        TrackAd(eventName, type, timeRemaining, reward);
    }

    static private void TrackAd(string eventName, AdsType type, long timeRemaining, string reward)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        // The ad type is stored as the enum value itself, unlike the time remaining beside it,
        // which is converted to a string. How the enum is serialised is left to Analytics.
        parameters["attributes:ad_format"] = type;
        parameters["attributes:ad_time_remaining"] = timeRemaining.ToString();
        parameters["attributes:ad_reward"] = reward;

        AddApplicationParameters(parameters);
        AddClientParameters(parameters);

        Analytics.TrackEvent(eventName, parameters);
    }

    /// <summary>
    /// Needs a non-null App.Instance and profile, because the image is read before
    /// AddClientParameters runs its own null checks.
    /// </summary>
    static public void TrackUserProperties()
    {
        var eventName = "user.properties";
        var parameters = new Dictionary<string, object>();
        parameters["attributes:player_profile_image"] = App.Instance.Profile.ProfileImage;
        parameters["attributes:player_language"] = DeviceSettings.Language;
        AddApplicationParameters(parameters);
        AddClientParameters(parameters);
        Analytics.TrackEvent(eventName, parameters);
    }

    /// <summary>
    /// Looks up the shop item and its IAP chest, and sends nothing when there is no chest template.
    /// Otherwise it reports the crate id, SKU, local currency and price from the store's SKU
    /// details, and the nominal USD cents from the config SKU entry.
    /// </summary>
    static public void TrackShopItemActivated(PlayerShop shop, string activationShopItemId)
    {
        var shopItemTemplate = GameConfigHandler.Instance.Data.GetShopItemById(activationShopItemId);
        var iapChestTemplate = shop.GetIapChestTemplate(shopItemTemplate);
        if (iapChestTemplate == null) return;

        var eventName = "bundle.start";

        var skuDetails = PangolinIAP.GetSkuDetails(iapChestTemplate);
        var skuTemplate = GameConfigHandler.Instance.Data.GetInAppPurchaseSkuDatabaseById(iapChestTemplate.sku_id);

        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters["attributes:iap_crate_id"] = iapChestTemplate.id;
        // When the store has no SKU details for the chest, both local fields carry
        // "MissingSkuDetails". The price value is stored as whatever GetPriceValue returns,
        // without a string conversion.
        parameters["attributes:iap_local_currency"] = skuDetails != null ? skuDetails.CurrencyCode : "MissingSkuDetails";
        parameters["attributes:iap_local_paid"] = skuDetails != null ? skuDetails.GetPriceValue() : "MissingSkuDetails";
        parameters["attributes:iap_sku"] = iapChestTemplate.sku_id;
        parameters["attributes:iap_usd_cents"] = skuTemplate.nominalUsdCentsValue;

        AddApplicationParameters(parameters);
        AddClientParameters(parameters);

        Analytics.TrackEvent(eventName, parameters);
    }

    /// <summary>
    /// The item group comes from the reward object, or is "UnknownReward" when the reward is null.
    /// The item name and quantity come from the caller.
    /// </summary>
    static public void TrackReward(IRewardProxy reward, string reward_source, string item, long quantity)
    {
        var eventName = "reward.receive";

        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters["attributes:ig_item"] = item;
        parameters["attributes:ig_item_group"] = reward != null ? reward.GetRewardItemGroup() : "UnknownReward";
        parameters["attributes:ig_item_quantity"] = quantity.ToString();
        parameters["attributes:reward_source"] = reward_source;

        AddApplicationParameters(parameters);
        AddClientParameters(parameters);

        Analytics.TrackEvent(eventName, parameters);
    }

    /// <summary>
    /// Sends one race.end with the full race snapshot and vehicle fields. It then sends a separate
    /// race.collect for each of five session resources and three per-race pickup stats.
    /// </summary>
    static public void TrackRaceEnd(GameSessionModel gameSession)
    {
        var eventName = "race.end";
        var parameters = new Dictionary<string, object>();
        AddApplicationParameters(parameters);
        AddClientParameters(parameters);
        AddCommonRaceParameters(gameSession, parameters);
        AddVehicleParameters(parameters);
        Analytics.TrackEvent(eventName, parameters);

        // Resource amounts are session totals passed as int, so they go to the ResourceType
        // overload and are tagged "Resource". Zero amounts send nothing.
        PangolinAnalytics.TrackRaceCollect(gameSession, ResourceType.HOLIDAY_COINS, gameSession.SessionResources.Get(ResourceType.HOLIDAY_COINS));
        PangolinAnalytics.TrackRaceCollect(gameSession, ResourceType.SOFT_CURRENCY, gameSession.SessionResources.Get(ResourceType.SOFT_CURRENCY));
        PangolinAnalytics.TrackRaceCollect(gameSession, ResourceType.HARD_CURRENCY, gameSession.SessionResources.Get(ResourceType.HARD_CURRENCY));
        PangolinAnalytics.TrackRaceCollect(gameSession, ResourceType.XP, gameSession.SessionResources.Get(ResourceType.XP));
        PangolinAnalytics.TrackRaceCollect(gameSession, ResourceType.EVENT_TOKENS, gameSession.SessionResources.Get(ResourceType.EVENT_TOKENS));

        // Pickup stats are this-race counts passed as long, so they go to the StatType overload
        // and are tagged "Pickup".
        PangolinAnalytics.TrackRaceCollect(gameSession, StatType.TRANSFORMATION_CAPACITY, gameSession.Player.Stats.Get(StatType.TRANSFORMATION_CAPACITY, StatScopeType.THIS_RACE));
        PangolinAnalytics.TrackRaceCollect(gameSession, StatType.SCORE_X2_CAPACITY, gameSession.Player.Stats.Get(StatType.SCORE_X2_CAPACITY, StatScopeType.THIS_RACE));
        PangolinAnalytics.TrackRaceCollect(gameSession, StatType.ELECTRO_CAPACITY, gameSession.Player.Stats.Get(StatType.ELECTRO_CAPACITY, StatScopeType.THIS_RACE));
    }

    static public void TrackRaceCollect(GameSessionModel gameSession, StatType statType, long amount)
    {
        // Skips the event entirely when the amount is zero. Negative amounts are still sent.
        if (amount == 0)
            return;

        var eventName = "race.collect";
        var parameters = new Dictionary<string, object>();
        AddApplicationParameters(parameters);
        AddClientParameters(parameters);
        parameters["attributes:race_id"] = gameSession.RaceID.ToString();
        parameters["attributes:ig_item"] = statType.ToString();
        parameters["attributes:ig_item_group"] = "Pickup";
        parameters["attributes:ig_item_quantity"] = amount.ToString();
        Analytics.TrackEvent(eventName, parameters);
    }

    static public void TrackRaceCollect(GameSessionModel gameSession, ResourceType type, int amount)
    {
        if (amount == 0) 
            return;

        string eventName = "race.collect";
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        AddApplicationParameters(parameters);
        AddClientParameters(parameters);
        parameters["attributes:race_id"] = gameSession.RaceID.ToString();
        parameters["attributes:ig_item"] = type.ToString();
        parameters["attributes:ig_item_group"] = "Resource";
        parameters["attributes:ig_item_quantity"] = amount.ToString();
        Analytics.TrackEvent(eventName, parameters);
    }

    /// <summary>
    /// Adds session parameters before the race snapshot. It then names the death cause as the
    /// damage type and id joined by an underscore.
    /// </summary>
    static public void TrackRaceDeath(GameSessionModel gameSession, DamageSource damageSource)
    {
        var eventName = "race.death";
        var parameters = new Dictionary<string, object>();
        AddApplicationParameters(parameters);
        AddClientParameters(parameters);
        Analytics.AddSessionParameters(parameters);
        AddCommonRaceParameters(gameSession, parameters);
        parameters["attributes:race_death"] = damageSource.type + "_" + damageSource.id;
        Analytics.TrackEvent(eventName, parameters);
    }

    /// <summary>
    /// Reports registration as an ig.purchase of one item in group "HolidayRegistration". The spend
    /// fields are added only when the holiday has an entry cost.
    /// </summary>
    static public void TrackHolidayRegistration(HolidayConfig holiday)
    {
        var parameters = new Dictionary<string, object>();
        parameters["attributes:ig_item"] = holiday.id;
        parameters["attributes:ig_item_group"] = "HolidayRegistration";
        parameters["attributes:ig_item_quantity"] = "1";

        var cost = holiday.mechanics.entryCost;
        if (cost != null)
        {
            parameters["attributes:ig_currency_type_spend"] = cost.type.ToString();
            parameters["attributes:ig_currency_quantity_spend"] = cost.amount.ToString();
        }

        TrackIGPurchase(parameters);
    }

    /// <summary>
    /// Has the same shape as the holiday registration, keyed by the shop item id in group
    /// "ShopItem".
    /// </summary>
    static public void TrackIGPurchase(ShopItemTemplate item)
    {
        var parameters = new Dictionary<string, object>();
        parameters["attributes:ig_item"] = item.Id;
        parameters["attributes:ig_item_group"] = "ShopItem";
        parameters["attributes:ig_item_quantity"] = "1";
        
        if (item.Cost != null)
        {
            parameters["attributes:ig_currency_type_spend"] = item.Cost.type.ToString();
            parameters["attributes:ig_currency_quantity_spend"] = item.Cost.amount.ToString();
        }

        TrackIGPurchase(parameters);
    }

    static public void TrackHolidayUpgradePurchase(HolidayVehicleUpgrade holidayUpgrade)
    {
        var parameters = new Dictionary<string, object>();
        // The item is the upgrade type and level joined by '|', so ARMOR at level 2 gives
        // "ARMOR|2".
        parameters["attributes:ig_item"] = string.Format("{0}|{1}", holidayUpgrade.upgradeType, holidayUpgrade.level);
        parameters["attributes:ig_item_group"] = "HolidayUpgrade";
        parameters["attributes:ig_item_quantity"] = "1";

        var cost = holidayUpgrade.cost;
        if (cost != null)
        {
            parameters["attributes:ig_currency_type_spend"] = cost.type.ToString();
            parameters["attributes:ig_currency_quantity_spend"] = cost.amount.ToString();
        }

        TrackIGPurchase(parameters);
    }

    /// <summary>
    /// Upgrade purchases put id, upgrade and level into ig_item and end the group with "|Upgrade".
    /// For example, id "car1", category "Vehicle", ARMOR and level 4 give "car1|ARMOR|4" in group
    /// "Vehicle|Upgrade". Without a cost, the two spend keys are absent.
    /// </summary>
    static public void TrackIGPurchase(string id, string category, UpgradeType upgrade, int level, Resource cost = null)
    {
        var parameters = new Dictionary<string, object>();
        parameters["attributes:ig_item"] = string.Format("{0}|{1}|{2}",id,upgrade,level);
        parameters["attributes:ig_item_group"] = string.Format("{0}|Upgrade", category);
        parameters["attributes:ig_item_quantity"] = "1";

        if (cost != null)
        {
            parameters["attributes:ig_currency_type_spend"] = cost.type.ToString();
            parameters["attributes:ig_currency_quantity_spend"] = cost.amount.ToString();
        }

        TrackIGPurchase(parameters);
    }

    /// <summary>
    /// Plain purchase: ig_item is just the id, and the group is the category followed by
    /// "|Purchase".
    /// </summary>
    static public void TrackIGPurchase(string id, string category, Resource cost = null)
    {
        var parameters = new Dictionary<string, object>();
        parameters["attributes:ig_item"] = string.Format("{0}", id);
        parameters["attributes:ig_item_group"] = string.Format("{0}|Purchase",category);
        parameters["attributes:ig_item_quantity"] = "1";

        if (cost != null)
        {
            parameters["attributes:ig_currency_type_spend"] = cost.type.ToString();
            parameters["attributes:ig_currency_quantity_spend"] = cost.amount.ToString();
        }

        TrackIGPurchase(parameters);
    }

    /// <summary>
    /// Unlock form: ig_item is the id and upgrade joined by '|' with no level, and the group ends
    /// in "|Unlock". It is told apart from the level-carrying upgrade overload by its argument
    /// types.
    /// </summary>
    static public void TrackIGPurchase(string id, string category, UpgradeType upgrade, Resource cost = null)
    {
        var parameters = new Dictionary<string, object>();
        parameters["attributes:ig_item"] = string.Format("{0}|{1}", id, upgrade);
        parameters["attributes:ig_item_group"] = string.Format("{0}|Unlock", category);
        parameters["attributes:ig_item_quantity"] = "1";

        if (cost != null)
        {
            parameters["attributes:ig_currency_type_spend"] = cost.type.ToString();
            parameters["attributes:ig_currency_quantity_spend"] = cost.amount.ToString();
        }

        TrackIGPurchase(parameters);

    }

    /// <summary>
    /// Shared sink for every ig.purchase event. It changes the caller's dictionary in place: it
    /// adds application and client fields and the profile's current gem, cash, fuel and XP
    /// balances, then sends the event. Balances are read at call time, so a call made after the
    /// spend has been applied reports the balance after the purchase.
    /// </summary>
    static public void TrackIGPurchase(Dictionary<string, object> parameters)
    {
        string eventName = "ig.purchase";

        AddApplicationParameters(parameters);
        AddClientParameters(parameters);
        parameters["attributes:ig_gem_balance"] = App.Instance.Profile.Resources.Get(ResourceType.HARD_CURRENCY).ToString();
        parameters["attributes:ig_cash_balance"] = App.Instance.Profile.Resources.Get(ResourceType.SOFT_CURRENCY).ToString();
        parameters["attributes:ig_fuel_balance"] = App.Instance.Profile.Resources.Get(ResourceType.FUEL).ToString();
        parameters["attributes:ig_xp_balance"] = App.Instance.Profile.Resources.Get(ResourceType.XP).ToString();

        Analytics.TrackEvent(eventName, parameters);
    }

    /// <summary>
    /// Reports a purchase the player could not afford. missingAmount is stored as the raw int,
    /// unlike most quantities here, which are strings, and no item group is set.
    /// </summary>
    static public void TrackInGameInsufficientPurchase(string itemId, ResourceType costType, int missingAmount)
    {
        var eventName = "ig.insufficient";
        var parameters = new Dictionary<string, object>();
        AddApplicationParameters(parameters);
        AddClientParameters(parameters);
        parameters["attributes:ig_currency_quantity_spend"] = missingAmount;
        parameters["attributes:ig_currency_type_spend"] = costType.ToString();
        parameters["attributes:ig_item"] = itemId;
        parameters["attributes:ig_item_quantity"] = "1";
        Analytics.TrackEvent(eventName, parameters);
    }
    
    /// <summary>
    /// The live event id is added only when it is non-empty. The active mission count falls back to
    /// 0 when the app, profile or missions object is missing.
    /// </summary>
    static public void TrackMissionStart(string missionId, string liveEventId)
    {
        var eventName = "mission.start";
        var parameters = new Dictionary<string, object>();
        parameters["attributes:mission_id"] = missionId;
        if (!string.IsNullOrEmpty(liveEventId))
        {
            parameters["attributes:live_event_id"] = liveEventId;
        }
        parameters["attributes:mission_active_num"] = (App.Instance != null && App.Instance.Profile != null && App.Instance.Profile.Missions != null ? App.Instance.Profile.Missions.ActiveMissionCount : 0);
        AddApplicationParameters(parameters);
        AddClientParameters(parameters);
        Analytics.TrackEvent(eventName, parameters);
    }

    /// <summary>
    /// Same payload as mission.start under a different event name.
    /// </summary>
    static public void TrackMissionComplete(string missionId, string liveEventId)
    {
        var eventName = "mission.complete";
        var parameters = new Dictionary<string, object>();
        parameters["attributes:mission_id"] = missionId;
        if (!string.IsNullOrEmpty(liveEventId))
        {
            parameters["attributes:live_event_id"] = liveEventId;
        }
        parameters["attributes:mission_active_num"] = (App.Instance != null && App.Instance.Profile != null && App.Instance.Profile.Missions != null ? App.Instance.Profile.Missions.ActiveMissionCount : 0);
        AddApplicationParameters(parameters);
        AddClientParameters(parameters);

        Analytics.TrackEvent(eventName, parameters);
    }

    /// <summary>
    /// Same payload as mission.start under the claimed event name.
    /// </summary>
    static public void TrackMissionClaimed(string missionId, string liveEventId)
    {
        var eventName = "mission.claimed";
        var parameters = new Dictionary<string, object>();
        parameters["attributes:mission_id"] = missionId;
        if (!string.IsNullOrEmpty(liveEventId))
        {
            parameters["attributes:live_event_id"] = liveEventId;
        }

        parameters["attributes:mission_active_num"] = (App.Instance != null && App.Instance.Profile != null && App.Instance.Profile.Missions != null ? App.Instance.Profile.Missions.ActiveMissionCount : 0);
        AddApplicationParameters(parameters);
        AddClientParameters(parameters);
        Analytics.TrackEvent(eventName, parameters);
    }

    static public void TrackTutorial(string onboarding_flow_name, int tutorial_phase, string tutorial_name)
    {
        var eventName = "tutorial.progress";
        var parameters = new Dictionary<string,object>();
        parameters["attributes:tutorial_flow"] = onboarding_flow_name;
        parameters["attributes:tutorial_phase_id"] = tutorial_phase.ToString();             // Note string representation of int
        parameters["attributes:tutorial_phase_name"] = tutorial_name;
        AddApplicationParameters(parameters);
        AddClientParameters(parameters);
        Analytics.TrackEvent(eventName, parameters);
    }

    /// <summary>
    /// The testing variants are read from the config at call time, so this event carries the
    /// variant assignment in force after the change. Session parameters go in before application
    /// and client fields.
    /// </summary>
    static public void TrackConfigChange()
    {
        var eventName = "config.change";
        var parameters = new Dictionary<string, object>();
        AddTestingParameters(parameters);
        Analytics.AddSessionParameters(parameters);
        AddApplicationParameters(parameters);
        AddClientParameters(parameters);
        Analytics.TrackEvent(eventName, parameters);
    }

    /// <summary>
    /// Same payload as config.change, with no event-specific fields.
    /// </summary>
    static public void TrackAppleMusicSync()
    {
        var eventName = "applemusicsync.success";
        var parameters = new Dictionary<string, object>();
        AddTestingParameters(parameters);
        Analytics.AddSessionParameters(parameters);
        AddApplicationParameters(parameters);
        AddClientParameters(parameters);
        Analytics.TrackEvent(eventName, parameters);
    }

    /// <summary>
    /// The link reference is written first, and the testing, session, application and client fields
    /// follow.
    /// </summary>
    static public void TrackDeeplinkHandled(string linkref)
    {
        var eventName = "deeplinkhandled.success";
        var parameters = new Dictionary<string, object>();
        parameters["attributes:linkref"] = linkref;
        AddTestingParameters(parameters);
        Analytics.AddSessionParameters(parameters);
        AddApplicationParameters(parameters);
        AddClientParameters(parameters);
        Analytics.TrackEvent(eventName, parameters);
    }

    /// <summary>
    /// Same payload as TrackDeeplinkHandled under the redeem event name.
    /// </summary>
    static public void TrackDeeplinkRedeem(string linkref)
    {
        var eventName = "deeplinkredeem.success";
        var parameters = new Dictionary<string, object>();
        parameters["attributes:linkref"] = linkref;
        AddTestingParameters(parameters);
        Analytics.AddSessionParameters(parameters);
        AddApplicationParameters(parameters);
        AddClientParameters(parameters);
        Analytics.TrackEvent(eventName, parameters);
    }

    /// <summary>
    /// Seconds played are formatted with two decimals, so 7.5 becomes "7.50". The format uses the
    /// current culture, so the decimal separator follows the device locale.
    /// </summary>
    public static void TrackMusicInterrupted(string currentTrackArtist, string currentTrackName, string skipAction, double secondsPlayedFor)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                {"attributes:artist_name", currentTrackArtist},
                {"attributes:track_name", currentTrackName},
                {"attributes:interrupt_action", skipAction},
                {"attributes:track_started_seconds_ago", secondsPlayedFor.ToString("0.00")}
            };

        AddApplicationParameters(parameters);
        AddClientParameters(parameters);
        Analytics.AddSessionParameters(parameters);
        Analytics.TrackEvent("music.interrupt", parameters);
    }

    /// <summary>
    /// Queue of account-migration sends raised before Analytics started. StartSession runs them in
    /// insertion order and then empties the queue.
    /// </summary>
    private static readonly List<Action> deferredEvents = new List<Action>();

    /// <summary>
    /// Sends the migration event now if Analytics has started, and queues it otherwise. Login kinds
    /// that map to no event (STEAM, UNKNOWN) are dropped. A LoginBy value not listed in
    /// GetEventNameForMigration throws before anything is queued.
    /// </summary>
    public static void TrackAccountMigration(string otherClide, LoginBy loginBy)
    {
        string eventName = GetEventNameForMigration(loginBy);
        if (eventName != null)
        {
            if (Analytics.IsStarted)
            {
                DoTrackAccountMigration(eventName, otherClide, loginBy);
            }
            else
            {
                // The closure captures only the event name, the other id and the login kind.
                // Session, application and client fields are gathered when it finally runs, so
                // they describe the state at StartSession time rather than at migration time.
                deferredEvents.Add(() => DoTrackAccountMigration(eventName, otherClide, loginBy));    
            }
        }
    }

    /// <summary>
    /// Maps the login kind to an event name. DEVICE gives the local migration event, FBC, GPGS and
    /// INTERNAL give the cloud one, and STEAM and UNKNOWN give null, which means no event is sent.
    /// </summary>
    private static string GetEventNameForMigration(LoginBy loginBy)
    {
        switch (loginBy)
        {
            case LoginBy.DEVICE:
                return "account.migrate.local";
            case LoginBy.FBC:
            case LoginBy.GPGS:
            case LoginBy.INTERNAL:
                return "account.migrate.cloud";
            case LoginBy.STEAM:
            case LoginBy.UNKNOWN:
                return null;
            default:
                throw new ArgumentOutOfRangeException("loginBy", loginBy, null);
        }
    }

    private static void DoTrackAccountMigration(string eventName, string otherClide, LoginBy loginBy)
    {
        var parameters = new Dictionary<string, object>();
        Analytics.AddSessionParameters(parameters);
        AddApplicationParameters(parameters);
        AddClientParameters(parameters);
        parameters["attributes:login_by"] = loginBy.ToString();
        parameters["attributes:other_clide"] = otherClide;
        Analytics.TrackEvent(eventName, parameters);
    }

    public static void TrackAccountMigratedAway()
    {
        var eventName = "account.migratedaway";
        var parameters = new Dictionary<string, object>();
        Analytics.AddSessionParameters(parameters);
        AddApplicationParameters(parameters);
        AddClientParameters(parameters);
        Analytics.TrackEvent(eventName, parameters);
    }

    /// <summary>
    /// Starts the Analytics session before replaying the queued migration sends, so they are
    /// tracked within the new session. The queue is cleared only after every queued send has run.
    /// </summary>
    public static void StartSession()
    {
        Analytics.StartSession();
        foreach (var deferredEvent in deferredEvents)
        {
            deferredEvent();
        }
        deferredEvents.Clear();
    }

    /// <summary>
    /// Only forwards to Analytics and does not send session.end; TrackSessionEnd sends that event
    /// separately.
    /// </summary>
    public static void EndSession()
    {
        Analytics.EndSession();
    }
}
