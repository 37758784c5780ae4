/*
 * Wraps the loaded GameConfig with typed lookups, lazily built caches and icon loading, as a
 * shared instance created on first access to Instance. Caches for player levels, vehicles by
 * level, skins and sprites are filled on first use and dropped whenever the base class raises
 * ConfigChanged, so they rebuild from the current Data. Incoming config bytes are parsed and
 * checked for app compatibility before Save or Set hands them to the base class. Holiday and event
 * queries work on sorted copies of the config arrays, re-sorted when the source array's hash code
 * changes, and binary-search them by show and hide times.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pangolin.Utility;
using pangolin.Utility;
using raksha;
using TorviNex.Linq;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.Util;
using UnityEngine;
using Object = UnityEngine.Object;

public class GameConfigHandler : ConfigHandle<GameConfig>
{
    /// <summary>
    /// Lookup caches built from Data on first use; null means not built yet, and
    /// HandleConfigChanged resets them to null.
    /// </summary>
    private Dictionary<int, VehicleTemplate> _playerVehiclesByLevel = null;
    private Dictionary<int, PlayerLevelTemplate> _playerLevelsCache = null;
    private Dictionary<string, SkinConfig> _skinByOldIdCache = null;
    /// <summary>
    /// Sorted copies of the holiday and event arrays, each paired with the hash code of the array
    /// it was built from, used to detect a new source array.
    /// </summary>
    private List<HolidayConfig> sortedHolidays;
    private int sortedHolidaysSourceHash;
    private List<EventTemplate> sortedEvents;
    private int sortedEventsSourceHash;
    private static GameConfigHandler _instance;

    /// <summary>
    /// Sprite caches keyed by type; only successful loads are stored, and HandleConfigChanged
    /// empties them.
    /// </summary>
    private readonly Dictionary<ResourceType, Sprite> resourceSprites = new Dictionary<ResourceType, Sprite>();
    private readonly Dictionary<ResourceType, Sprite> blurredResourceSprites = new Dictionary<ResourceType, Sprite>();
    private readonly Dictionary<EventSprite, Sprite> eventSprites = new Dictionary<EventSprite, Sprite>();

    /// <summary>
    /// These start as empty delegates so the setters can invoke them without a null check;
    /// listeners hear about a sprite after it is replaced.
    /// </summary>
    public Action OnResourceSpriteChanged = () => { };
    public Action OnEventSpriteChanged = () => { };

    // Use this for initialization
    public GameConfigHandler(RakshaRoot root, RakshaRoot bakedRoot)
        : base(root, bakedRoot)
    {
        new StringKeyStringValuePair();
        // Subscribing here ties cache invalidation to every config change the base class reports.
        this.ConfigChanged += HandleConfigChanged;
    }

    /// <summary>
    /// Lazily creates the handler from the default and baked roots on first read; the setter lets
    /// another handler replace it.
    /// </summary>
    public static GameConfigHandler Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameConfigHandler(RakshaItem.DefaultRoot, FastlaneBakedConfigRoot.BakedRoot);
            }
            return _instance;
        }
        set { _instance = value; }
    }

    /// <summary>
    /// Returns null until something has read Instance or assigned it, so callers can test for a
    /// handler without creating one.
    /// </summary>
    public static GameConfigHandler InstanceNoCreate
    {
        get { return _instance; }
    }

    /// <summary>
    /// Dropping the caches makes the next lookup rebuild from the new Data; sortedEvents is left to
    /// the hash check in EnsureSortedEvents.
    /// </summary>
    private void HandleConfigChanged()
    {
        if (this == null)
        {
            // Sadly, event unsubscribe from destroyed object won't work with current event system/ConfigChanged impl
            return;
        }
        _playerLevelsCache = null;
        _skinByOldIdCache = null;
        _playerVehiclesByLevel = null;
        resourceSprites.Clear();
        blurredResourceSprites.Clear();
        eventSprites.Clear();
        sortedHolidays = null;
    }

    /// <summary>
    /// Reports the cache as expired exactly when App reports an app version change.
    /// </summary>
    protected override bool IsCacheExpired()
    {
        return App.Instance.DidAppVersionChange();
    }

    /// <summary>
    /// Baked config is read from under config/, e.g. a handler named game reads config/game.
    /// </summary>
    public override string GetBakedResourcePath()
    {
        return "config/" + Name;
    }

    public enum EventSprite
    {
        PickupCurrency1,
        PickupCurrency2,
        PickupCurrency3
    }

    /// <summary>
    /// Five currency and progress types get fixed labels; any other type falls back to its enum
    /// name, e.g. RESOURCE_GOLD_TICKETS.
    /// </summary>
    public string GetResourceName(com.torvinex.pangolin.config.ResourceType type)
    {
        if (type == com.torvinex.pangolin.config.ResourceType.RESOURCE_DIAMOND)
        {
            return "DIAMONDS";
        }
        if (type == com.torvinex.pangolin.config.ResourceType.RESOURCE_CASH)
        {
            return "CASH";
        }
        if (type == com.torvinex.pangolin.config.ResourceType.RESOURCE_KEY)
        {
            return "KEYS";
        }
        if (type == com.torvinex.pangolin.config.ResourceType.RESOURCE_LEVEL)
        {
            return "LEVEL";
        }
        if (type == com.torvinex.pangolin.config.ResourceType.RESOURCE_XP)
        {
            return "XP";
        }

        return type.ToString();
    }

    /// <summary>
    /// Overwrites any sprite for that slot and notifies listeners, even if the same sprite is set
    /// again.
    /// </summary>
    public void SetEventSprite(EventSprite spriteType, Sprite sprite)
    {
        eventSprites[spriteType] = sprite;
        OnEventSpriteChanged();
    }

    /// <summary>
    /// Event sprites are never loaded here, unlike resource sprites; an unset slot gives null.
    /// </summary>
    public Sprite GetEventSprite(EventSprite spriteType)
    {
        Sprite sprite;
        if (eventSprites.TryGetValue(spriteType, out sprite))
        {
            return sprite;
        }
        return null;
    }

    public void SetResourceSprite(ResourceType type, Sprite sprite)
    {
        resourceSprites[type] = sprite;
        OnResourceSpriteChanged();
    }

    /// <summary>
    /// Arcade energy is shown with the gold ticket icon, and its sprite is cached under the gold
    /// ticket key.
    /// </summary>
    public Sprite GetResourceSprite(ResourceType type)
    {
        if (type == ResourceType.RESOURCE_ARCADE_ENERGY)
        {
            type = ResourceType.RESOURCE_GOLD_TICKETS;
        }

        Sprite sprite;
        if (resourceSprites.TryGetValue(type, out sprite))
        {
            return sprite;
        }

        // The first config entry for this type with a non-empty icon path wins; a matching entry
        // with an empty path is skipped and the search goes on.
        Sprite loadedSprite = null;
        if (Data.ResourcesConfig != null)
        {
            foreach (var resourceConfig in Data.ResourcesConfig.resources)
            {
                if (resourceConfig.resource == type && !string.IsNullOrEmpty(resourceConfig.icon))
                {
                    loadedSprite = ResourceCache.Load<Sprite>(resourceConfig.icon);
                    break;
                }
            }
        }
        // Falls back to a path built from the enum name, e.g. RESOURCE_CASH loads
        // Icons/RESOURCE_CASH.
        if (loadedSprite == null)
        {
            loadedSprite = ResourceCache.Load<Sprite>("Icons/" + type.ToString());
        }

        // A failed load is not cached, so a missing icon is looked up again on every call.
        if (loadedSprite != null)
        {
            resourceSprites[type] = loadedSprite;
        }
        return loadedSprite;
    }

    /// <summary>
    /// Same lookup order as GetResourceSprite, but reading blurredIcon and the Icons/Blurred/
    /// folder, and without the arcade energy remap.
    /// </summary>
    public Sprite GetBlurredResourceSprite(ResourceType type)
    {
        Sprite sprite;
        if (blurredResourceSprites.TryGetValue(type, out sprite))
        {
            return sprite;
        }

        Sprite loadedSprite = null;
        if (Data.ResourcesConfig != null)
        {
            foreach (var resourceConfig in Data.ResourcesConfig.resources)
            {
                if (resourceConfig.resource == type)
                {
                    var path = resourceConfig.blurredIcon;
                    if (!string.IsNullOrEmpty(path))
                    {
                        loadedSprite = ResourceCache.Load<Sprite>(path);
                        break;
                    }
                }
            }
        }
        if (loadedSprite == null)
        {
            loadedSprite = ResourceCache.Load<Sprite>("Icons/Blurred/" + type.ToString());
        }

        if (loadedSprite != null)
        {
            blurredResourceSprites[type] = loadedSprite;
        }
        return loadedSprite;
    }

    /// <summary>
    /// Searches player, NPC, rival, transformation, league boss and boss vehicles in that order, so
    /// an id present in two databases resolves to the earlier one.
    /// </summary>
    public VehicleTemplate GetVehicleById(string id)
    {
        VehicleTemplate vehicle;

        vehicle = Data.GetPlayerVehicleDatabaseById(id);
        if (vehicle != null)
        {
            return vehicle;
        }

        vehicle = Data.GetNpcVehicleDatabaseById(id);
        if (vehicle != null)
        {
            return vehicle;
        }
        
        vehicle = Data.GetRivalVehicleDatabaseById(id);
        if (vehicle != null)
        {
            return vehicle;
        }

        vehicle = Data.GetTransformationVehicleDatabaseById(id);
        if (vehicle != null)
        {
            return vehicle;
        }

        vehicle = Data.GetLeagueBossVehicleDatabaseById(id);
        if (vehicle != null)
        {
            return vehicle;
        }

        return Data.GetBossVehicleDatabaseById(id);
    }

    /// <summary>
    /// Wraps after the last rank, e.g. with 4 ranks the rank at index 3 gives (3 + 1) % 4 = 0, the
    /// first; a rank not in the database gives null.
    /// </summary>
    internal MissionRankTemplate GetNextMissionRank(MissionRankTemplate missionRank)
    {
        int i = Data.MissionRankDatabase.IndexOf(missionRank);

        if (i < 0)
        {
            return null;
        }

        return Data.MissionRankDatabase[(i + 1) % Data.MissionRankDatabase.Length];
    }

    /// <summary>
    /// Counts the levels of one weapon hardpoint; a vehicle without a weapon system has 0, and
    /// otherwise index must be a valid hardpoint index.
    /// </summary>
    public int GetNumUpgradeLevels(VehicleTemplate template, int index)
    {
        return (template.weaponSystem != null)
            ? template.weaponSystem.weaponHardpoints[index].weaponProgression.weaponLevels.Length
            : 0;
    }

    /// <summary>
    /// Builds a level-to-template map on first call; if two templates share a level, the later one
    /// in the database is kept. An unknown level gives null.
    /// </summary>
    public PlayerLevelTemplate GetPlayerLevel(int level)
    {
        if (_playerLevelsCache == null)
        {
            _playerLevelsCache = new Dictionary<int, PlayerLevelTemplate>();
            foreach (var playerLevel in Data.PlayerLevelDatabase)
            {
                _playerLevelsCache[playerLevel.Level] = playerLevel;
            }
        }
        PlayerLevelTemplate template;
        _playerLevelsCache.TryGetValue(level, out template);
        return template;
    }

    /// <summary>
    /// ToDictionary needs every player vehicle to have a distinct level and throws while building
    /// the cache otherwise; an unknown level gives null.
    /// </summary>
    public VehicleTemplate GetPlayerVehicleTemplateByVehicleLevel(int level)
    {
        if (_playerVehiclesByLevel == null)
        {
            _playerVehiclesByLevel = Data.PlayerVehicleDatabase.ToDictionary(v => (int) v.level);
        }
        VehicleTemplate result;
        _playerVehiclesByLevel.TryGetValue(level, out result);
        return result;
    }

    public GlobalConfig GlobalConfig
    {
        get { return Data.GlobalConfig; } 
    }

    public BalanceConstants BalanceConstants
    {
        get { return Data.GlobalConfig.BalanceConstants; } 
    }

    public VideoAdConstants VideoAdConstants
    {
        get { return Data.GlobalConfig.VideoAdConstants; } 
    }

    public LeagueRoomTemplate GetLeagueRoom(int tier)
    {
        var result = Data.LeagueRoomDatabase.Find(r => r.Tier == tier);
        return result;
    }

    public LeagueRoomTemplate GetLeagueRoom(PlayerProfile profile)
    {
        return GetLeagueRoom(profile.LeagueTier);
    }

    public LeagueRoomEntryTemplate GetLeagueRoomEntry(PlayerProfile profile)
    {
        var room = Instance.GetLeagueRoom(profile.LeagueTier);
        // A position past the end of the entries clamps to the last entry, e.g. 5 entries and
        // position 7 gives entry 4; a room without entries (a boss room) has none. GetLeagueRoom
        // returns null for an unknown tier, which this does not handle.
        if (room.Entries.Length <= profile.LeaguePosition)
        {
            return room.Entries.Length > 0 ? room.Entries[room.Entries.Length - 1] : null;
        }
        var entry = room.Entries[profile.LeaguePosition];
        return entry;
    }

    /// <summary>
    /// Matches appStoreSku on iPhone and googlePlaySku on Android; any other platform yields an
    /// empty array. Several templates can share one sku.
    /// </summary>
    public InAppPurchaseSkuTemplate[] GetSkuTemplateFromSkuId(string skuId, RuntimePlatform platform)
    {
        return Array.FindAll(Data.InAppPurchaseSkuDatabase,
            template =>
                (platform == RuntimePlatform.IPhonePlayer && template.appStoreSku == skuId) ||
                (platform == RuntimePlatform.Android && template.googlePlaySku == skuId)).ToArray();
    }

    /// <summary>
    /// Collects every chest template whose sku_id equals the given sku template's id.
    /// </summary>
    public InAppPurchaseChestTemplate[] GetSkuPurchaseChestTemplate(InAppPurchaseSkuTemplate skuTemplate)
    {
        return Array.FindAll(Data.InAppPurchaseChestDatabase,
            template => template.sku_id == skuTemplate.id).ToArray();
    }

    /// <summary>
    /// Parses the bytes only to check compatibility; an incompatible config is logged and base.Save
    /// is not called, while a compatible one is passed on unchanged.
    /// </summary>
    public override void Save(byte[] bytes)
    {
        GameConfig config = ProtoItem.FromBytes<GameConfig>(bytes, null);
        if (config.IsConfigCompatibleWithApp())
        {
            base.Save(bytes);
        }
        else
        {
            Logger.WarnCh("config", "Not saving gameconfig ", config.version, VersionCompare.ParseVersion(config.version),
                " as it's not compatible with ", "1.43.1.6360", VersionCompare.ParseVersion("1.43.1.6360"));
        }
    }

    /// <summary>
    /// Same gate as Save, for applying the config: an incompatible config is logged and base.Set is
    /// not called.
    /// </summary>
    public override void Set(byte[] bytes)
    {
        GameConfig config = ProtoItem.FromBytes<GameConfig>(bytes, null);
        if (config.IsConfigCompatibleWithApp())
        {
            base.Set(bytes);
        }
        else
        {
            Logger.WarnCh("config", "Dropping gameconfig ", config.version, VersionCompare.ParseVersion(config.version),
                " as it's not compatible with ", "1.43.1.6360", VersionCompare.ParseVersion("1.43.1.6360"));
        }
    }

    /// <summary>
    /// Null or empty old ids are left out of the cache, and a null or empty query returns null
    /// without a lookup; duplicate old ids keep the later skin.
    /// </summary>
    public SkinConfig GetSkinConfigByOldId(string templateDefaultSkinOld)
    {
        if (_skinByOldIdCache == null)
        {
            _skinByOldIdCache = new Dictionary<string, SkinConfig>();
            foreach (var skinConfig in Data.SkinConfigs)
            {
                if (!string.IsNullOrEmpty(skinConfig.oldId))
                {
                    _skinByOldIdCache[skinConfig.oldId] = skinConfig;
                }
            }
        }
        SkinConfig value;
        if (!string.IsNullOrEmpty(templateDefaultSkinOld))
        {
            _skinByOldIdCache.TryGetValue(templateDefaultSkinOld, out value);
        }
        else
        {
            value = null;
        }
        return value;
    }

    /// <summary>
    /// Returns the first enabled template whose quantityCurrency matches, or null; disabled
    /// templates are skipped even if they match.
    /// </summary>
    public RaceBoostTemplate GetRaceBoostTemplate(ResourceType currency)
    {
        foreach (var boostTemplate in Data.RaceBoostTemplates)
        {
            if (boostTemplate.enabled && boostTemplate.quantityCurrency == currency)
            {
                return boostTemplate;
            }
        }
        return null;
    }

    /// <summary>
    /// Starts at 5 and takes the social config value when present: gameCenterAutomaticLoginTimeout
    /// on iPhone, googlePlayGamesAutomaticLoginTimeout on every other platform, including the
    /// editor.
    /// </summary>
    public float GetSocialLoginTimeout()
    {
        var timeout = 5f;
        var socialConfig = Data.SocialConfig;
        if (socialConfig != null)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                timeout = socialConfig.gameCenterAutomaticLoginTimeout;
            }
            else
            {
                timeout = socialConfig.googlePlayGamesAutomaticLoginTimeout;
            }
        }
        return timeout;
    }

    /// <summary>
    /// Reads the time from the profile's time provider rather than the system clock, so a
    /// substituted clock changes which holiday is current.
    /// </summary>
    public HolidayConfig GetCurrentHoliday()
    {
        if (Data == null)
        {
            return null;
        }

        if (Data.holidays == null)
        {
            return null;
        }

        EnsureSortedHolidays(Data.holidays);

        var now = PlayerProfile.TimeProvider.GetUtcNow();
        return BinarySearchHolidayAt(now);
    }

    /// <summary>
    /// Returns the holiday whose show-to-hide window contains the time, or null in a gap between
    /// holidays.
    /// </summary>
    public HolidayConfig GetHolidayAt(DateTime time)
    {
        if (Data == null)
        {
            return null;
        }

        if (Data.holidays == null)
        {
            return null;
        }

        EnsureSortedHolidays(Data.holidays);

        return BinarySearchHolidayAt(time);
    }

    /// <summary>
    /// Gives the first holiday, in show order, whose hide time is after the time: the running
    /// holiday if one is on, else the next one; null once all are hidden.
    /// </summary>
    public HolidayConfig GetNextHolidayFrom(DateTime time)
    {
        if (Data == null)
        {
            return null;
        }

        if (Data.holidays == null)
        {
            return null;
        }

        EnsureSortedHolidays(Data.holidays);

        return BinarySearchNextHolidayFrom(time);
    }

    public HolidayConfig GetNearestHolidayBefore(DateTime time)
    {
        if (Data == null)
        {
            return null;
        }

        if (Data.holidays == null)
        {
            return null;
        }

        EnsureSortedHolidays(Data.holidays);

        // The search gives the first holiday whose hide time is after the given time, so the one
        // before it is the latest holiday already hidden by then. Index 0 means none exists; -1
        // means every holiday is hidden, so the last one is the latest.
        var index = BinarySearchNearestTimeBeforeIndex(time, sortedHolidays, HolidayConfigExtensions.GetHolidayHide);
        if (index == -1)
        {
            index = sortedHolidays.Count;
        }
        return index >= 1 ? sortedHolidays[index - 1] : null;
    }

    /// <summary>
    /// Appends up to maxCount events, starting at the first one shown after the time, without
    /// clearing the caller's list. E.g. a time between the show dates of sorted events 2 and 3 with
    /// maxCount 2 adds events 3 and 4 if they exist; nothing is added when no event shows later.
    /// </summary>
    public void GetNextEventsFrom(DateTime time, int maxCount, List<EventTemplate> resultConfigs)
    {
        EnsureSortedEvents(Data.EventDatabase);

        var index = BinarySearchNearestTimeBeforeIndex(time, sortedEvents, s => s.ShowDate);
        if (index != -1)
        {
            for (int i = 0; i < maxCount; i++)
            {
                var elementIndex = index + i;
                if (elementIndex < sortedEvents.Count)
                {
                    resultConfigs.Add(sortedEvents[elementIndex]);
                }
            }
        }
    }

    /// <summary>
    /// Works like GetNextEventsFrom for holidays, keyed on show date; null holidays add nothing.
    /// </summary>
    public void GetNextHolidaysFrom(DateTime time, int maxCount, List<HolidayConfig> resultConfigs)
    {
        if (Data.holidays == null)
        {
            return;
        }

        EnsureSortedHolidays(Data.holidays);

        var index = BinarySearchNearestTimeBeforeIndex<HolidayConfig>(time, sortedHolidays, HolidayConfigExtensions.GetShowDate);
        if (index != -1)
        {
            for (int i = 0; i < maxCount; i++)
            {
                var elementIndex = index + i;
                if (elementIndex < sortedHolidays.Count)
                {
                    resultConfigs.Add(sortedHolidays[elementIndex]);
                }
            }
        }
    }

    /// <summary>
    /// Keeps a sorted copy so the config array's own order is untouched; arrays hash by instance,
    /// so a new array from a config change triggers a re-sort.
    /// </summary>
    void EnsureSortedEvents(EventTemplate[] sourceEvents)
    {
        if (sortedEvents == null ||
            sortedEventsSourceHash != sourceEvents.GetHashCode())
        {
            sortedEvents = new List<EventTemplate>(sourceEvents);
            sortedEvents.Sort((a, b) => a.ShowDate.CompareTo(b.ShowDate));
            sortedEventsSourceHash = sourceEvents.GetHashCode();
        }
    }

    /// <summary>
    /// Holidays are ordered by show time in milliseconds; the searches below assume hide times rise
    /// in that same order.
    /// </summary>
    void EnsureSortedHolidays(HolidayConfig[] sourceHolidays)
    {
        if (sortedHolidays == null ||
            sortedHolidaysSourceHash != sourceHolidays.GetHashCode())
        {
            sortedHolidays = new List<HolidayConfig>(sourceHolidays);
            sortedHolidays.Sort((a, b) => a.showDateMsecs.CompareTo(b.showDateMsecs));
            sortedHolidaysSourceHash = sourceHolidays.GetHashCode();
        }
    }

    private HolidayConfig BinarySearchNextHolidayFrom(DateTime time)
    {
        var holiday = BinarySearchNearestTimeBefore(time, sortedHolidays, HolidayConfigExtensions.GetHolidayHide);
        return holiday;
    }

    /// <summary>
    /// Returns the element at the found index, or default (null for reference types) when no
    /// element lies after the time.
    /// </summary>
    static T BinarySearchNearestTimeBefore<T>(DateTime time, List<T> holidays, Func<T, DateTime> dateGetter)
    {
        var index = BinarySearchNearestTimeBeforeIndex(time, holidays, dateGetter);
        return index != -1 ? holidays[index] : default(T);
    }

    /// <summary>
    /// Finds the lowest index whose date is strictly after the time, or -1 if none; the list must
    /// be sorted by that date. E.g. dates 10, 20, 30 and time 20: mid 1 is not after, so min
    /// becomes 2; mid 2 is after, so bestIndex is 2. Time 5 gives 0 and time 30 gives -1.
    /// </summary>
    static int BinarySearchNearestTimeBeforeIndex<T>(DateTime time, List<T> holidays, Func<T, DateTime> dateGetter)
    {
        var min = 0;
        var max = holidays.Count - 1;
        var bestIndex = -1;
        while (min <= max)
        {
            var mid = (min + max) >> 1;
            T curInstance = holidays[mid];
            var holiday = dateGetter(curInstance);
            if (time < holiday)
            {
                bestIndex = mid;
                max = mid - 1;
            }
            else
            {
                min = mid + 1;
            }
        }
        return bestIndex;
    }

    /// <summary>
    /// Show time is inclusive and hide time exclusive, so a time equal to a holiday's hide time
    /// searches to its right; windows must not overlap for the halving to reach the match.
    /// </summary>
    HolidayConfig BinarySearchHolidayAt(DateTime time)
    {
        var min = 0;
        var max = sortedHolidays.Count - 1;
        while (min <= max)
        {
            var mid = (min + max) >> 1;
            var currentHoliday = sortedHolidays[mid];
            if (time < currentHoliday.GetShowDate())
            {
                max = mid - 1;
            }
            else if (time >= currentHoliday.GetHolidayHide())
            {
                min = mid + 1;
            }
            else
            {
                return currentHoliday;
            }
        }
        return null;
    }
}
