/*
 * Holds one player's saved state: a few fields of its own plus a fixed list of components, each
 * able to load from and write into the shared transfer object. Loading checks the object, copies
 * top-level fields, fixes a zero league tier, hands the object to each component in list order and
 * then runs post-load hooks. Saving builds a fresh transfer object the same way. Changes made
 * through the profile call MarkDirty, which reaches the profile utility and flags a save only when
 * this instance is the one it currently holds. Events go out through the profile's own event bus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pangolin.Utility;
using pangolin.Utility;
using com.torvinex.pangolin.model;
using com.torvinex.pangolin.model.profile;
using com.torvinex.pangolin.Util;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using Model.Profile;
using SpaceApe.Logger;
using com.torvinex.pangolin.util;
using UnityEngine;

/// <summary>
/// Created empty by the constructor. It only holds data once PopulateFromTO succeeds, and callers
/// then run PostLoadProfileChecks.
/// </summary>
public class PlayerProfile : IPlayerProfile, IDisposable, ILeagueTierProvider, ILocalClideProvider
{
    public List<string> AvailableVehicles = new List<string>();
    private string localClide;
    /// <summary>
    /// The order of this list sets the order of Dispose, PopulateFromTO and PopulateToTO, and
    /// decides which match FindComponent returns.
    /// </summary>
    private List<IProfileComponent> Components = new List<IProfileComponent>();

    //Parameterless Constructor
    public PlayerProfile()
    {
        LastSyncTime = DateTime.MinValue;
        eventBus = new com.torvinex.eventbus.EventBus();
        Components.Add(resources = new PlayerResources(this));
        Components.Add(ItemUpgrades = new PlayerItemUpgrades(this));
        var stats = new PlayerStats(this);
        // The counters component gets the event bus, resources and stats directly, so these are
        // built first. It is still added to the list last, so it loads after every other
        // component.
        var counter = new PlayerCounters(EventBus, this, this, resources, stats);
        // Called only after the counters component exists.
        resources.AddInternalChangedListener();
        Components.Add(Garage = new PlayerGarage(this));
        stats.SetupScopes();
        Components.Add(Stats = stats);
        Components.Add(PurchaseRecords = new PlayerPurchaseRecords(this));
        Components.Add(MissionTags = new PlayerMissionTags());
        Components.Add(Missions = new PlayerMissions(this));
        Components.Add(Events = new PlayerEvents(this));
        Components.Add(Videos = new PlayerAds(this));
        Components.Add(Buffs = new PlayerBuffs(this));
        Components.Add(Skins = new PlayerSkins(this));
        Components.Add(Bodies = new PlayerBodies(this));
        Components.Add(MainShop = new PlayerShop(this, GameConfigHandler.Instance,
            s => s.MainShop, "PlayerShop.json", PlayerShop.ShopTypeEnum.Main));
        Components.Add(HolidayShop = new PlayerShop(this, GameConfigHandler.Instance,
            s => s.HolidayShop, "PlayerShopHoliday.json", PlayerShop.ShopTypeEnum.Holiday));
        Components.Add(RewardCounter = new PlayerRewardCounter(this));
        Components.Add(Subscriptions = new PlayerSubscriptions(this));
        Components.Add(RaceBoosts = new PlayerRaceBoosts(this));
        Components.Add(Vault = new PlayerVault(this));
        Components.Add(AccountMigrations = new PlayerAccountMigrations(this));
        Components.Add(Holidays = new PlayerHolidays(this, GameConfigHandler.Instance));
        Components.Add(HolidayUpgrades = new PlayerHolidayUpgrades(this));
        Components.Add(DeepLink = new PlayerDeepLink(this));
        Components.Add(AppleMusic = new PlayerAppleMusic(this));
        Components.Add(rewards = new PlayerRewards(this));
        Components.Add(Onboarding = new PlayerOnboarding(this));
        Components.Add(counter);
        // Runs after every component is in the list.
        stats.InitListeners();
    }

    public int LeagueTier { get; private set; }
    public IPlayerResources Resources => resources;
    public IPlayerGarage Garage { get; private set; }
    public IPlayerStats Stats { get; private set; }
    public IPlayerMissionTags MissionTags { get; private set; }
    public IPlayerPurchaseRecords PurchaseRecords { get; private set; }
    public PlayerEvents Events { get; private set; }
    public IPlayerBodies Bodies { get; private set; }
    public IPlayerHolidays Holidays { get; private set; }
    public IPlayerRewards Rewards => rewards;
    public IDateTimeProvider Time => TimeProvider;

    /// <summary>
    /// Static, so every profile instance reads the same clock through Time. Replacing it changes
    /// the clock for all of them.
    /// </summary>
    public static IDateTimeProvider TimeProvider { get; set; } = UtcDateTimeProvider.Instance;

    public com.torvinex.eventbus.IEventBus EventBus => eventBus;
    public DateTime LastSyncTime { get; private set; }

    public string ServerClide { get; set; }

    public string LocalClide
    {
        get => localClide;
        set => localClide = value;
    }

    public void Dispose()
    {
        foreach (var component in Components)
        {
            component.Dispose();
        }
    }

    /// <summary>
    /// Returns the first component in list order that casts to T. For PlayerShop that is MainShop,
    /// because it is added before HolidayShop. Returns null when nothing matches.
    /// </summary>
    public T FindComponent<T>() where T : class
    {
        foreach (var component in Components)
        {
            var res = component as T;
            if (res != null)
                return res;
        }

        return null;
    }

    /// <summary>
    /// A null or empty server value falls back to the local one, which may itself be null.
    /// </summary>
    public string GetServerOrLocalClide()
    {
        var clide = ServerClide;
        if (string.IsNullOrEmpty(clide))
        {
            clide = LocalClide;
        }

        return clide;
    }

    /// <summary>
    /// Returns false and changes nothing when the check fails. This covers a null object, a version
    /// below the configured minimum, or a vehicle template missing from config. Callers then drop
    /// this instance.
    /// </summary>
    public bool PopulateFromTO(UserProfileTO userProfile)
    {
        if (!IsDataValidToLoad(userProfile))
        {
            Logger.ErrorCh("save", 25,
                "ProfileTO invalid.");
            return false;
        }

        LocalClide = userProfile.LocalClide;
        ServerClide = userProfile.ServerClide;
        Version = userProfile.Version;
        SendId = userProfile.SendId;
        Name = userProfile.Name;
        // The name is sanitised again only when the saved copy is empty. Otherwise the saved copy
        // is kept.
        if (string.IsNullOrEmpty(userProfile.SanitisedName))
        {
            var nameSanitizer = new NameSanitizer(GameConfigHandler.Instance.Data.NameConfig);
            sanitizedName = nameSanitizer.Sanitize(Name);
        }
        else sanitizedName = userProfile.SanitisedName;

        RequireNewName = userProfile.RequireNewName;
        IsInMaintenanceMode = userProfile.IsInMaintenanceMode;
        // Takes a copy, so later changes to the profile's list do not touch the loaded object's
        // array.
        AvailableVehicles = new List<string>(userProfile.AvailableVehicles);
        ProfileImage = userProfile.ProfileImage;
        LeagueTier = userProfile.LeagueTier;
        // The tier-change event is fired before the components load.
        if (LeagueTier == 0)
        {
            // start from the beggining
            LeagueTier = 1;
            EventBus.Fire(new TierChange {TierDelta = 1});
        }

        LeaguePosition = userProfile.LeaguePosition;
        LeagueBossKilled = userProfile.LeagueBossKilled;

        // Components load only after the top-level fields are set, and the post-load hooks below
        // run only after every component has loaded.
        foreach (var component in Components)
        {
            component.PopulateFromTO(userProfile);
        }
        
        AppleMusic.InitMusicStats();
        InitVersionStats();
        Vault.PostLoadInit();
        Holidays.PostLoadInit();
        return true;
    }

    private void InitVersionStats()
    {
        // The build version is a fixed string. Each of its first four parts goes into a stat, and
        // ElementAtOrDefault gives 0 for any part that is missing.
        var version = VersionCompare.ParseVersion("1.43.1.6360");

        Stats.Set(StatType.BuildVersionMajor, version.ElementAtOrDefault(0));
        Stats.Set(StatType.BuildVersionMinor, version.ElementAtOrDefault(1));
        Stats.Set(StatType.BuildVersionMajorMinor, version.ElementAtOrDefault(2));
        Stats.Set(StatType.BuildVersionRevision, version.ElementAtOrDefault(3));
    }

    /// <summary>
    /// Builds a new object on every call. The save timestamp comes from DateTime.UtcNow rather than
    /// from the Time provider.
    /// </summary>
    public UserProfileTO PopulateToTO()
    {
        UserProfileTO userProfile = new UserProfileTO();

        userProfile.ServerClide = ServerClide;
        userProfile.LocalClide = LocalClide;
        userProfile.Version = Version;
        userProfile.Name = Name;
        userProfile.SanitisedName = sanitizedName;
        userProfile.ProfileImage = ProfileImage;
        // Taken from device settings, not from a field of this profile.
        userProfile.RegistrationDateTs = DeviceSettings.RegistrationTimestamp;
        userProfile.SendId = SendId;
        userProfile.AvailableVehicles = AvailableVehicles.ToArray();
        userProfile.LeagueTier = LeagueTier;
        userProfile.LeaguePosition = LeaguePosition;
        userProfile.LeagueBossKilled = LeagueBossKilled;
        userProfile.LastSaveSecs = DateUtils.DateTimeToUnixSecs(DateTime.UtcNow);
        userProfile.RequireNewName = RequireNewName;
        userProfile.IsInMaintenanceMode = IsInMaintenanceMode;

        foreach (var component in Components)
        {
            component.PopulateToTO(userProfile);
        }

        return userProfile;
    }

    internal enum BuyResult
    {
        Unknown,
        Success,
        AppleMusicRequest,
        Error_CannotAfford,
    }

    public void MarkDirty()
    {
        MarkDirty(false, false);
    }

    /// <summary>
    /// Does nothing when there is no profile utility, or when the utility holds a different
    /// profile. Profiles that are loading or were replaced therefore cannot flag saves.
    /// </summary>
    public void MarkDirty(bool forceSave, bool needsSendingSoon)
    {
        var util = App.Instance.ProfileUtil;
        if (util == null)
        {
            return;
        }

        if (util.Profile != this)
        {
            return;
        }
        
        util.NeedsSaving = true;
        // Only raises NeedsSending and never clears it. SaveAndSend clears it.
        if (!util.NeedsSending && needsSendingSoon)
        {
            util.NeedsSending = needsSendingSoon;
        }

        // With forceSave the save and send happen at once instead of waiting for whatever later
        // checks NeedsSaving.
        if (forceSave)
        {
            util.SaveAndSend();
        }
    }

    /// <summary>
    /// Stat types with no matching high-score stat are ignored.
    /// </summary>
    public void UpdateScoreStats(long newScore, StatType scoreStatType)
    {
        var highScoreType = scoreStatType.GetHighScoreStatType();

        if (highScoreType == StatType.Global_PlayerProfile_NoStat)
        {
            return;
        }

        // NumHighScores counts only improvements to the HighScore stat itself. With 100 stored, a
        // score of 150 adds one and then stores 150, while a score of 80 changes neither.
        if (newScore > Stats.Get(highScoreType) && highScoreType == StatType.HighScore)
        {
            Stats.Add(StatType.NumHighScores);
        }

        // The condition passed in is true only when the new score beats the current value.
        Stats.Set(highScoreType, newScore,
            current => newScore > current);
    }

    public void SetNameAndProfileImage(string name, string profileImage)
    {
        // Setting the same name again skips sanitising and the name-change count. The image is
        // always replaced, and the save flag and event follow either way.
        if (Name != name)
        {
            Name = name;
            var nameSanitizer = new NameSanitizer(GameConfigHandler.Instance.Data.NameConfig);
            this.sanitizedName = nameSanitizer.Sanitize(name);
            Stats.Add(StatType.NumProfileNameChanged);
        }

        ProfileImage = profileImage;

        PangolinAnalytics.TrackUserProperties();

        MarkDirty();
        EventBus.Fire(new PlayerDetailsChangedEvent {PlayerProfile = this});
    }

    /// <summary>
    /// Both maintenance methods do nothing if the mode is already in the requested state, so the
    /// app is told only on a real change.
    /// </summary>
    public void StopMaintenanceMode()
    {
        if (!IsInMaintenanceMode)
        {
            return;
        }

        IsInMaintenanceMode = false;
        MarkDirty();
        App.Instance.UpdateMaintenanceMode();
    }

    public void StartMaintenanceMode()
    {
        if (IsInMaintenanceMode)
        {
            return;
        }

        IsInMaintenanceMode = true;
        MarkDirty();
        App.Instance.UpdateMaintenanceMode();
    }

    /// <summary>
    /// Runs after every load or new-player creation. It is also where the zero tier is fixed for
    /// profiles built without PopulateFromTO.
    /// </summary>
    public void PostLoadProfileChecks()
    {
        Garage.ProcessAutoUnlocks();

        // Upgrade options with no unlock cost are unlocked for every player.
        foreach (var i in GameConfigHandler.Instance.Data.GlobalConfig.PlayerUpgradeSet.upgradeOptions)
        {
            if (i.unlockCost == null)
            {
                ItemUpgrades.UnlockUpgrade(GameConfigHandler.Instance.Data.GlobalConfig.PlayerUpgradeSet, i.upgradeType, OpTypes.Real);
            }
        }
        
        if (LeagueTier == 0)
        {
            LeagueTier = 1;
            eventBus.Fire(new TierChange {TierDelta = 1});
        }

        // Copies current resource balances into stats, so stats match the loaded resources.
        Stats.Set(StatType.NumRaceCoins, Resources.Get(ResourceType.Coins));
        Stats.Set(StatType.NumRaceCredits, Resources.Get(ResourceType.RaceCredits));
        Stats.Set(StatType.NumCarUpgradeSilver, Resources.Get(ResourceType.SilverCarParts));
        Stats.Set(StatType.NumCarUpgradeGold, Resources.Get(ResourceType.GoldCarParts));
        Stats.Set(StatType.NumBuySodas, Resources.Get(ResourceType.Sodas));
        Stats.Set(StatType.NumEventCurrency, Resources.Get(ResourceType.EventCurrency));

        eventBus.Fire(new CheckCounters {Source = "PostLoadProfileChecks"});
    }
    
    /// <summary>
    /// Rejects the whole save if any saved vehicle's template is missing from the current config.
    /// </summary>
    private bool IsDataValidToLoad(UserProfileTO userProfile)
    {
        if (userProfile == null)
        {
            Logger.WarnCh("save", "Failed to load save. UserProfileTO was null.");
            return false;
        }

        if (userProfile.Version < GameConfigHandler.Instance.Data.GlobalConfig.MinimumSaveVersion)
        {
            Logger.WarnCh("save", "Failed to load save. Version was", userProfile.Version, 
            "but config minimum is", GameConfigHandler.Instance.Data.GlobalConfig.MinimumSaveVersion);
            return false;
        }

        foreach (var vehicle in userProfile.Vehicles)
        {
            if (GameConfigHandler.Instance.GetVehicleById(vehicle.Template) == null)
            {
                Logger.WarnCh("save", "Trying to load an invalid save: you have a vehicle that doesn't exist:", vehicle.Template);
                return false;
            }
        }

        return true;
    }

    public void LeaguePromotion(int toTier)
    {
        // Rewards come from the league room of the tier held before promotion. A player moving
        // from tier 2 to tier 3 receives tier 2's rewards.
        LeagueRoomTemplate league = GameConfigHandler.Instance.GetLeagueRoom(LeagueTier);

        foreach (Resource res in league.Rewards)
        {
            Resources.Add(res, false, false, true, RewardTerminal.LeaguePromotion);
        }

        // The delta is taken before LeagueTier changes. Going from 2 to 3 gives 1, and skipping
        // from 2 to 4 gives 2.
        var delta = toTier - LeagueTier;
        LeagueTier = toTier;
        EventBus.Fire(new TierChange {TierDelta = delta});
        LeagueBossKilled = false;

        Stats.Add(StatType.NumLeaguePromotions);

        MarkDirty();

        EventBus.Fire(new LeaguePromotionEvent {League = toTier});
    }

    /// <summary>
    /// Both a name and a server id are needed. Without them, SaveAndSend writes to disk only.
    /// </summary>
    public bool IsReadyToSendToServer()
    {
        return !string.IsNullOrEmpty(Name) && !string.IsNullOrEmpty(ServerClide);
    }

    public void RecordSyncTime(DateTime time)
    {
        LastSyncTime = time;
    }

    public override string ToString()
    {
        return $"[PlayerProfile clide={GetServerOrLocalClide()} name={Name}]";
    }

    /// <summary>
    /// Car level is filled only when a vehicle template is found, and appearance ids only when
    /// there is a current vehicle. Otherwise those fields keep their defaults.
    /// </summary>
    public LeagueRoomPlayerInfoTO MakeLeagueRoomPlayerInfoTo()
    {
        var result = new LeagueRoomPlayerInfoTO();

        result.Name = Name;
        result.ProfileImage = ProfileImage;
        result.Level = Resources.Level;

        var vehicleTemplate = Garage.GetCurrentVehicleTemplate();
        if (vehicleTemplate != null)
        {
            result.CarLevel = (uint) vehicleTemplate.level;
        }

        var currentVehicle = ((IVehicleProfileProvider) Garage).CurrentVehicle;
        if (currentVehicle != null)
        {
            result.BodyId = currentVehicle.CurrentBody;
            result.PaintId = currentVehicle.CurrentSkin;
            result.LiverySlot = currentVehicle.CurrentLivery;
        }

        return result;
    }
    
    public string Name;
    private string sanitizedName;
    public string ProfileImage;
    public int LeaguePosition;
    public bool LeagueBossKilled;
    public int Version;
    public ulong SendId;
    public PlayerResources resources;
    public readonly PlayerMissions Missions;
    public readonly PlayerSkins Skins;
    public readonly PlayerAds Videos;
    public readonly PlayerBuffs Buffs;
    public readonly PlayerShop MainShop;
    public readonly PlayerShop HolidayShop;
    public readonly PlayerSubscriptions Subscriptions;
    public readonly PlayerRewardCounter RewardCounter;
    public readonly PlayerRaceBoosts RaceBoosts;
    public readonly PlayerVault Vault;
    public readonly PlayerAccountMigrations AccountMigrations;
    public readonly PlayerHolidayUpgrades HolidayUpgrades;
    public readonly PlayerItemUpgrades ItemUpgrades;
    public readonly PlayerDeepLink DeepLink;
    public readonly PlayerAppleMusic AppleMusic;

    private readonly PlayerRewards rewards;
    public readonly PlayerOnboarding Onboarding;
    public bool IsInMaintenanceMode;
    public bool RequireNewName;
    internal readonly com.torvinex.eventbus.EventBus eventBus;
}
