/*
 * Keeps a player's numeric stats in a map from stat type to scope to value, and checks conditions
 * against them. Handlers on the profile and app event buses turn resource, event, holiday and
 * vehicle changes into Set or Add calls. Each Set writes into every active scope, fires a
 * StatUpdate for each scope whose value changed and marks the profile dirty. PopulateFromTO
 * rebuilds the store from a saved profile and PopulateToTO writes General and Daily values, recent
 * purchase days and login times back. SetupScopes must run before Set records anything, and
 * InitListeners before any handler runs.
 */
using System.Linq;

public class PlayerStats : IPlayerStats, IProfileComponent, System.IDisposable {
    /// <summary>
    /// Widest window in days: used for the 14-day purchase averages, for the look-back in
    /// UpdateLastDaySpend, and by PopulateToTO to drop older purchase-day records.
    /// </summary>
    private const int LastDaySpendSearchLimit = 14;
    // The purchase-day stats are worked out again from the purchase days on every load.
    private static readonly com.torvinex.pangolin.config.StatType[] nonStoredStats = {com.torvinex.pangolin.config.StatType.SA195, com.torvinex.pangolin.config.StatType.SA196, com.torvinex.pangolin.config.StatType.SA197, com.torvinex.pangolin.config.StatType.SA198, com.torvinex.pangolin.config.StatType.SA199, com.torvinex.pangolin.config.StatType.SA200, com.torvinex.pangolin.config.StatType.SA201, com.torvinex.pangolin.config.StatType.SA202, com.torvinex.pangolin.config.StatType.SA203, com.torvinex.pangolin.config.StatType.SA204, com.torvinex.pangolin.config.StatType.SA205, com.torvinex.pangolin.config.StatType.SA206};
    public readonly IPlayerProfile Profile;
    private const int LastLoginTimesStorageLimit = 2;
    private System.DateTime _lastLoginTime;
    private System.DateTime _previousLoginTime;
    /// <summary>
    /// Held so Dispose can remove the SetHolidayMode listener; it stays null until InitListeners
    /// runs.
    /// </summary>
    private com.torvinex.eventbus.EventBus appBus;
    /// <summary>
    /// Stat type to scope to value. The custom comparers hash each enum by its int value. A missing
    /// stat or scope reads as 0 through Get.
    /// </summary>
    private System.Collections.Generic.Dictionary<com.torvinex.pangolin.config.StatType, System.Collections.Generic.Dictionary<com.torvinex.pangolin.config.StatScopeType, long>> StatStore = new System.Collections.Generic.Dictionary<com.torvinex.pangolin.config.StatType, System.Collections.Generic.Dictionary<com.torvinex.pangolin.config.StatScopeType, long>>(PlayerStats.StatTypeComparer.Instance);
    /// <summary>
    /// Scopes that Set writes into, in the order they were added; AddScope's Contains check keeps
    /// each scope in the list once.
    /// </summary>
    private System.Collections.Generic.List<com.torvinex.pangolin.config.StatScopeType> ActiveScopes = new System.Collections.Generic.List<com.torvinex.pangolin.config.StatScopeType>();
    /// <summary>
    /// Purchase records keyed by Unix day number; PopulateFromTO replaces the whole dictionary.
    /// </summary>
    private System.Collections.Generic.Dictionary<int, com.torvinex.pangolin.model.PurchaseDayStat> purchaseDayStats = new System.Collections.Generic.Dictionary<int, com.torvinex.pangolin.model.PurchaseDayStat>();
    /// <summary>
    /// Unix millisecond login times, newest first. Index 0 backs _lastLoginTime and index 1 backs
    /// _previousLoginTime; RegisterLoginTime trims the list to two entries.
    /// </summary>
    private System.Collections.Generic.List<long> lastLoginTimes = new System.Collections.Generic.List<long>(2);
    public PlayerStats(IPlayerProfile profile) {
        Profile = profile;
    }
    /// <summary>
    /// Reads the stat in the condition's scope, so a never-written stat compares as 0, then applies
    /// the test; an unknown test type gives false. Example: Gold at 500 with MoreOrEqualTo 500 is
    /// true.
    /// </summary>
    public bool CheckCondition(com.torvinex.pangolin.config.StatCondition condition) {
        long a = Get(condition.Stat, condition.Scope);
        switch (condition.Test) {
        case com.torvinex.pangolin.config.EqualityType.EqualTo:
            return a == condition.Amount;
        case com.torvinex.pangolin.config.EqualityType.LessThan:
            return a < condition.Amount;
        case com.torvinex.pangolin.config.EqualityType.MoreThan:
            return a > condition.Amount;
        case com.torvinex.pangolin.config.EqualityType.LessOrEqualTo:
            return a <= condition.Amount;
        case com.torvinex.pangolin.config.EqualityType.MoreOrEqualTo:
            return a >= condition.Amount;
        case com.torvinex.pangolin.config.EqualityType.NotEqualTo:
            return !(a == condition.Amount);
        default:
            return false;
        }
    }
    /// <summary>
    /// Starts at true for And and false for Or. The non-short-circuit &amp;= and |= call
    /// CheckCondition for every entry. An empty array gives true for And and false for Or; for
    /// [true, false], And gives false and Or gives true.
    /// </summary>
    public bool CheckConditions(com.torvinex.pangolin.config.StatCondition[] conditions, PlayerStats.TestTypes testTypes = PlayerStats.TestTypes.And) {
        bool a = testTypes == PlayerStats.TestTypes.And ? true : false;
        for (int b = 0; b < conditions.Length; b++) {
            if (testTypes == PlayerStats.TestTypes.And) {
                a &= CheckCondition(conditions[b]);
            } else {
                a |= CheckCondition(conditions[b]);
            }
        }
        return a;
    }
    public System.DateTime LastPurchaseDay { get; private set; }
    public com.torvinex.pangolin.model.PurchaseDayStat LastPurchaseStat { get; private set; }
    /// <summary>
    /// Reading this with no login recorded calls RegisterLoginTime with the current UTC time. That
    /// inserts a login and marks the profile dirty, so the getter has side effects.
    /// </summary>
    public System.DateTime LastLoginTime {
        get {
            if (lastLoginTimes.Count == 0) {
                RegisterLoginTime(Profile.Time.GetUtcNow());
            }
            return _lastLoginTime;
        }
    }
    /// <summary>
    /// Equals the last login when only one is recorded. It is default(DateTime) if neither
    /// PopulateFromTO nor RegisterLoginTime has set it.
    /// </summary>
    public System.DateTime PreviousLoginTime {
        get {
            return _previousLoginTime;
        }
    }
    /// <summary>
    /// Each AddScope fires StatScopeAdded unless the scope is already active. The Event scope is
    /// not added here; onEventStarted adds it.
    /// </summary>
    public void SetupScopes() {
        AddScope(com.torvinex.pangolin.config.StatScopeType.General);
        AddScope(com.torvinex.pangolin.config.StatScopeType.Daily);
        AddScope(com.torvinex.pangolin.config.StatScopeType.Lifetime);
    }
    /// <summary>
    /// Only the app-bus listener is removed here; the profile-bus listeners added in InitListeners
    /// stay attached.
    /// </summary>
    public void Dispose() {
        if (appBus != null) {
            appBus.RemoveListener<com.torvinex.pangolin.events.SetHolidayMode>(HandleHolidayModeChange);
        }
    }
    public void InitListeners() {
        Profile.EventBus.AddListener<com.torvinex.pangolin.events.ResourceSetEvent>(onResourceSet);
        Profile.EventBus.AddListener<com.torvinex.pangolin.events.ResourceAddedEvent>(onResourceAdded);
        Profile.EventBus.AddListener<com.torvinex.pangolin.events.EventShownEvent>(onEventShown);
        Profile.EventBus.AddListener<com.torvinex.pangolin.events.EventStartedEvent>(onEventStarted);
        Profile.EventBus.AddListener<com.torvinex.pangolin.events.EventFinishedEvent>(onEventFinished);
        Profile.EventBus.AddListener<com.torvinex.pangolin.events.EventHiddenEvent>(onEventHidden);
        Profile.EventBus.AddListener<com.torvinex.pangolin.events.BodyAttachedEvent>(HandleBodyAttached);
        Profile.EventBus.AddListener<com.torvinex.pangolin.events.CurrentVehicleSkinChanged>(HandleSkinChanged);
        Profile.EventBus.AddListener<com.torvinex.pangolin.events.VehicleSelectedEvent>(HandleVehicleSelected);
        Profile.EventBus.AddListener<com.torvinex.pangolin.events.HolidayStateChange>(HandleHolidayStateChange);
        appBus = App.Instance.Bus;
        appBus.AddListener<com.torvinex.pangolin.events.SetHolidayMode>(HandleHolidayModeChange);
    }
    /// <summary>
    /// Mirrors the app-wide holiday mode flag into SA35 as 1 or 0.
    /// </summary>
    private void HandleHolidayModeChange(com.torvinex.pangolin.events.SetHolidayMode mode) {
        Set(com.torvinex.pangolin.config.StatType.SA35, mode.inHolidayMode ? 1 : 0, null, false);
    }
    private void HandleHolidayStateChange(com.torvinex.pangolin.events.HolidayStateChange change) {
        SetupHolidayState(change.newState);
    }
    /// <summary>
    /// Writes a 1 into the one flag of SA30 to SA33 that matches the state and 0 into the others;
    /// any other state sets all four to 0.
    /// </summary>
    public void SetupHolidayState(com.torvinex.pangolin.model.HolidayState holidayState) {
        Set(com.torvinex.pangolin.config.StatType.SA30, holidayState == com.torvinex.pangolin.model.HolidayState.Visible ? 1 : 0, null, false);
        Set(com.torvinex.pangolin.config.StatType.SA31, holidayState == com.torvinex.pangolin.model.HolidayState.Registration ? 1 : 0, null, false);
        Set(com.torvinex.pangolin.config.StatType.SA32, holidayState == com.torvinex.pangolin.model.HolidayState.Running ? 1 : 0, null, false);
        Set(com.torvinex.pangolin.config.StatType.SA33, holidayState == com.torvinex.pangolin.model.HolidayState.CompleteResults ? 1 : 0, null, false);
    }
    /// <summary>
    /// The three event flags act as a state: this handler and the next two set exactly one of them
    /// to 1, and onEventHidden clears all three.
    /// </summary>
    private void onEventShown(com.torvinex.pangolin.events.EventShownEvent eventShownEvent) {
        Set(com.torvinex.pangolin.config.StatType.EventShown, 1, null, false);
        Set(com.torvinex.pangolin.config.StatType.EventActive, 0, null, false);
        Set(com.torvinex.pangolin.config.StatType.EventCompleted, 0, null, false);
    }
    private void onEventStarted(com.torvinex.pangolin.events.EventStartedEvent eventStartedEvent) {
        Set(com.torvinex.pangolin.config.StatType.EventShown, 0, null, false);
        Set(com.torvinex.pangolin.config.StatType.EventActive, 1, null, false);
        Set(com.torvinex.pangolin.config.StatType.EventCompleted, 0, null, false);
        // Removing then re-adding the Event scope wipes its values through Reset, so Event stats
        // count from zero for the new event. It also fires StatScopeRemoved then StatScopeAdded;
        // if the scope was inactive, RemoveScope returns early.
        RemoveScope(com.torvinex.pangolin.config.StatScopeType.Event);
        AddScope(com.torvinex.pangolin.config.StatScopeType.Event);
    }
    private void onEventFinished(com.torvinex.pangolin.events.EventFinishedEvent eventFinishedEvent) {
        Set(com.torvinex.pangolin.config.StatType.EventShown, 0, null, false);
        Set(com.torvinex.pangolin.config.StatType.EventActive, 0, null, false);
        Set(com.torvinex.pangolin.config.StatType.EventCompleted, 1, null, false);
        // Drops the Event scope and its values, so later Set calls no longer write into it.
        RemoveScope(com.torvinex.pangolin.config.StatScopeType.Event);
    }
    private void onEventHidden(com.torvinex.pangolin.events.EventHiddenEvent eventHiddenEvent) {
        Set(com.torvinex.pangolin.config.StatType.EventShown, 0, null, false);
        Set(com.torvinex.pangolin.config.StatType.EventActive, 0, null, false);
        Set(com.torvinex.pangolin.config.StatType.EventCompleted, 0, null, false);
    }
    /// <summary>
    /// Only negative deltas, i.e. amounts taken away, are counted, and they are stored as positive
    /// numbers. Gold, Unobtainium and Cash add up, e.g. a delta of -30 Gold adds 30 to GoldIncome.
    /// The two holiday types overwrite SA19 and SA23 with the latest amount instead.
    /// </summary>
    private void onResourceAdded(com.torvinex.pangolin.events.ResourceAddedEvent resourceAddedEvent) {
        int a = resourceAddedEvent.delta;
        if (a < 0) {
            switch (resourceAddedEvent.type) {
            case com.torvinex.pangolin.config.ResourceType.Gold:
                Add(com.torvinex.pangolin.config.StatType.GoldIncome, -a, null);
                break;
            case com.torvinex.pangolin.config.ResourceType.Unobtainium:
                Add(com.torvinex.pangolin.config.StatType.UnobtainiumIncome, -a, null);
                break;
            case com.torvinex.pangolin.config.ResourceType.Cash:
                Add(com.torvinex.pangolin.config.StatType.CashIncome, -a, null);
                break;
            case com.torvinex.pangolin.config.ResourceType.HolidayTokens:
                Set(com.torvinex.pangolin.config.StatType.SA19, -a, null, false);
                break;
            case com.torvinex.pangolin.config.ResourceType.HolidayPremium:
                Set(com.torvinex.pangolin.config.StatType.SA23, -a, null, false);
                break;
            }
        }
    }
    /// <summary>
    /// Copies the resource's new absolute value into its matching stat; resource types not listed
    /// are ignored.
    /// </summary>
    private void onResourceSet(com.torvinex.pangolin.events.ResourceSetEvent resourceSetEvent) {
        int a = resourceSetEvent.newValue;
        switch (resourceSetEvent.type) {
        case com.torvinex.pangolin.config.ResourceType.Vip:
            Set(com.torvinex.pangolin.config.StatType.VipLevel, a, null, false);
            break;
        case com.torvinex.pangolin.config.ResourceType.Gold:
            Set(com.torvinex.pangolin.config.StatType.Gold, a, null, false);
            break;
        case com.torvinex.pangolin.config.ResourceType.Unobtainium:
            Set(com.torvinex.pangolin.config.StatType.Unobtainium, a, null, false);
            break;
        case com.torvinex.pangolin.config.ResourceType.Cash:
            Set(com.torvinex.pangolin.config.StatType.Cash, a, null, false);
            break;
        case com.torvinex.pangolin.config.ResourceType.Lives:
            Set(com.torvinex.pangolin.config.StatType.Lives, a, null, false);
            break;
        case com.torvinex.pangolin.config.ResourceType.Experience:
            Set(com.torvinex.pangolin.config.StatType.Xp, a, null, false);
            break;
        case com.torvinex.pangolin.config.ResourceType.Premium:
            Set(com.torvinex.pangolin.config.StatType.Premium, a, null, false);
            break;
        case com.torvinex.pangolin.config.ResourceType.HolidayTokens:
            Set(com.torvinex.pangolin.config.StatType.HolidayTokens, a, null, false);
            break;
        case com.torvinex.pangolin.config.ResourceType.HolidayPremium:
            Set(com.torvinex.pangolin.config.StatType.HolidayPremium, a, null, false);
            break;
        }
    }
    private void HandleVehicleSelected(com.torvinex.pangolin.events.VehicleSelectedEvent select) {
        SetCurrentVehicleStats();
    }
    private void HandleSkinChanged(com.torvinex.pangolin.events.CurrentVehicleSkinChanged change) {
        SetCurrentVehicleStats();
    }
    private void HandleBodyAttached(com.torvinex.pangolin.events.BodyAttachedEvent body) {
        SetCurrentVehicleStats();
    }
    /// <summary>
    /// With no current vehicle nothing changes. If the template is not found, the level is written
    /// as 0 while skin, livery and body are still written.
    /// </summary>
    private void SetCurrentVehicleStats() {
        com.torvinex.pangolin.model.VehicleProfileTO a = ((IVehicleProfileProvider)Profile.Garage).CurrentVehicle;
        if (a != null) {
            com.torvinex.pangolin.config.VehicleTemplate b = GameConfigHandler.Instance.Data.GetPlayerVehicleDatabaseById(a.Template);
            int c = 0;
            if (b != null) {
                c = (int)b.level;
            }
            Set(com.torvinex.pangolin.config.StatType.SelectedVehicleLevel, c, null, false);
            Set(com.torvinex.pangolin.config.StatType.SelectedVehicleSkin, a.CurrentSkin, null, false);
            Set(com.torvinex.pangolin.config.StatType.SelectedVehicleLivery, (int)a.CurrentLivery, null, false);
            Set(com.torvinex.pangolin.config.StatType.SelectedVehicleBody, a.CurrentBody, null, false);
        }
    }
    /// <summary>
    /// A newly added scope holds no values; Get returns 0 in it until Set writes there.
    /// </summary>
    public void AddScope(com.torvinex.pangolin.config.StatScopeType scope) {
        if (ActiveScopes.Contains(scope)) {
            return;
        }
        ActiveScopes.Add(scope);
        Profile.EventBus.Fire(new com.torvinex.pangolin.events.StatScopeAdded{scope = scope});
    }
    public void RemoveScope(com.torvinex.pangolin.config.StatScopeType scope) {
        if (!ActiveScopes.Contains(scope)) {
            return;
        }
        // Values are cleared before the scope leaves the list and before StatScopeRemoved fires,
        // so listeners see the scope already empty.
        Reset(scope);
        ActiveScopes.Remove(scope);
        Profile.EventBus.Fire(new com.torvinex.pangolin.events.StatScopeRemoved{scope = scope});
    }
    /// <summary>
    /// Adds to the existing value in each active scope; a scope with no value yet counts up from 0.
    /// </summary>
    public void Add(com.torvinex.pangolin.config.StatType stat, long amount, System.Predicate<long> predicate = null) {
        Set(stat, amount, predicate, true);
    }
    public void Set(com.torvinex.pangolin.config.StatType stat, long amount, System.Predicate<long> predicate = null, bool additive = false) {
        // The first write to a stat creates its entry with General set to 0, even when General is
        // not an active scope.
        if (!StatStore.ContainsKey(stat)) {
            StatStore[stat] = new System.Collections.Generic.Dictionary<com.torvinex.pangolin.config.StatScopeType, long>(PlayerStats.StatScopeTypeComparer.Instance);
            StatStore[stat][com.torvinex.pangolin.config.StatScopeType.General] = 0;
        }
        bool a = false;
        for (int b = 0; b < ActiveScopes.Count; b++) {
            com.torvinex.pangolin.config.StatScopeType c = ActiveScopes[b];
            long d = 0;
            long e = amount;
            // The predicate is tested per scope against that scope's current value (0 if missing);
            // scopes that fail are left as they are.
            if (predicate != null && !predicate.Invoke(Get(stat, c))) {
                continue;
            }
            // TryGetValue runs even when not additive, so d always holds the old value for the
            // change check and the event. A missing scope leaves d at 0.
            if (StatStore[stat].TryGetValue(c, out d) && additive) {
                e += d;
            }
            StatStore[stat][c] = e;
            // A value is stored even when unchanged, but only a real change fires StatUpdate.
            // Example: Gold General 100 with Daily missing, then Add(Gold, 20), gives General 120
            // (old 100) and Daily 20 (old 0).
            if (e != d) {
                a = true;
                Profile.EventBus.Fire(new com.torvinex.pangolin.events.StatUpdate{StatType = stat, TrackingScope = c, NewAmount = e, OldAmount = d});
            }
        }
        // The profile is marked dirty once per call, only if some scope changed; the second
        // argument is true only for HourStat.
        if (a) {
            Profile.MarkDirty(false, stat == com.torvinex.pangolin.config.StatType.HourStat);
        }
    }
    /// <summary>
    /// Returns 0 for an unknown stat or scope, which looks the same as a stored 0.
    /// </summary>
    public long Get(com.torvinex.pangolin.config.StatType stat, com.torvinex.pangolin.config.StatScopeType scope = com.torvinex.pangolin.config.StatScopeType.General) {
        long a;
        System.Collections.Generic.Dictionary<com.torvinex.pangolin.config.StatScopeType, long> b;
        if (StatStore.TryGetValue(stat, out b) && b.TryGetValue(scope, out a)) {
            return a;
        }
        return 0;
    }
    /// <summary>
    /// Clears every stat in every scope without firing events or marking dirty; purchase days and
    /// login times are kept.
    /// </summary>
    public void Reset() {
        StatStore.Clear();
    }
    public void Reset(com.torvinex.pangolin.config.StatType stat) {
        StatStore.Remove(stat);
    }
    /// <summary>
    /// Removes only this scope's entry from each stat; the other scopes of each stat stay.
    /// </summary>
    public void Reset(com.torvinex.pangolin.config.StatScopeType scope) {
        foreach (com.torvinex.pangolin.config.StatType a in StatStore.Keys) {
            StatStore[a].Remove(scope);
        }
    }
    public void Reset(com.torvinex.pangolin.config.StatType stat, com.torvinex.pangolin.config.StatScopeType scope) {
        // The stat must already be in the store, or the indexer throws KeyNotFoundException.
        StatStore[stat].Remove(scope);
    }
    public void PopulateFromTO(com.torvinex.pangolin.model.UserProfileTO profile) {
        // Values are written straight into the store, so loading fires no StatUpdate events.
        // Dictionary.Add throws if a stat appears twice in profile.Stats.
        Reset();
        foreach (com.torvinex.pangolin.model.StatEntryTO a in profile.Stats) {
            if (!StatStore.ContainsKey(a.Stat)) {
                StatStore.Add(a.Stat, new System.Collections.Generic.Dictionary<com.torvinex.pangolin.config.StatScopeType, long>(PlayerStats.StatScopeTypeComparer.Instance));
            }
            StatStore[a.Stat].Add(com.torvinex.pangolin.config.StatScopeType.General, a.Amount);
        }
        // ToDictionary throws if two saved purchase records share a UnixDay.
        purchaseDayStats = profile.PurchaseDayStats.ToDictionary(delegate(com.torvinex.pangolin.model.PurchaseDayStat s) {
            return s.UnixDay;
        });
        // Recomputes SA195 to SA206 through Set, so they land in the active scopes. Daily values
        // are then added with Dictionary.Add, which would throw for these stats in an active Daily
        // scope, but saves from PopulateToTO never hold them.
        UpdatePurchaseDayStats();
        int d = DateUtils.DateTimeToUnixDays(Profile.Time.GetUtcNow());
        int e = DateUtils.DateTimeToUnixDays(DateUtils.UnixSecondsToDateTime(profile.LastSaveSecs));
        // Daily values come back only if the last save is on today's UTC day. Example: a save at
        // 23:50 and a load at 00:10 the next day give different day numbers, so Daily starts
        // empty.
        if (d == e) {
            foreach (com.torvinex.pangolin.model.StatEntryTO f in profile.DayStats) {
                if (!StatStore.ContainsKey(f.Stat)) {
                    StatStore.Add(f.Stat, new System.Collections.Generic.Dictionary<com.torvinex.pangolin.config.StatScopeType, long>(PlayerStats.StatScopeTypeComparer.Instance));
                }
                StatStore[f.Stat].Add(com.torvinex.pangolin.config.StatScopeType.Daily, f.Amount);
            }
        }
        lastLoginTimes.Clear();
        // The saved times are copied without trimming. With none saved, _lastLoginTime keeps its
        // current value and the previous time is set equal to it.
        lastLoginTimes.AddRange(profile.LastLoginTimes);
        if (lastLoginTimes.Count > 0) {
            _lastLoginTime = DateUtils.UnixMsToDateTime(lastLoginTimes[0]);
        }
        if (lastLoginTimes.Count > 1) {
            _previousLoginTime = DateUtils.UnixMsToDateTime(lastLoginTimes[1]);
        } else {
            _previousLoginTime = _lastLoginTime;
        }
        UpdateLastDaySpend(LastDaySpendSearchLimit);
    }
    public void PopulateToTO(com.torvinex.pangolin.model.UserProfileTO profile) {
        System.Collections.Generic.List<com.torvinex.pangolin.model.StatEntryTO> b = new System.Collections.Generic.List<com.torvinex.pangolin.model.StatEntryTO>();
        System.Collections.Generic.List<com.torvinex.pangolin.model.StatEntryTO> c = new System.Collections.Generic.List<com.torvinex.pangolin.model.StatEntryTO>();
        foreach (System.Collections.Generic.KeyValuePair<com.torvinex.pangolin.config.StatType, System.Collections.Generic.Dictionary<com.torvinex.pangolin.config.StatScopeType, long>> d in StatStore) {
            // Stats in nonStoredStats are skipped. Only the General and Daily scopes are saved,
            // into two separate lists; other scopes such as Lifetime and Event are not kept.
            if (!((System.Collections.Generic.IEnumerable<com.torvinex.pangolin.config.StatType>)nonStoredStats).Contains(d.Key)) {
                long f;
                if (d.Value.TryGetValue(com.torvinex.pangolin.config.StatScopeType.General, out f)) {
                    b.Add(new com.torvinex.pangolin.model.StatEntryTO{Stat = d.Key, Amount = f});
                }
                long h;
                if (d.Value.TryGetValue(com.torvinex.pangolin.config.StatScopeType.Daily, out h)) {
                    c.Add(new com.torvinex.pangolin.model.StatEntryTO{Stat = d.Key, Amount = h});
                }
            }
        }
        profile.Stats = b.ToArray();
        profile.DayStats = c.ToArray();
        int currentDay = DateUtils.DateTimeToUnixDays(ServerTime.Instance.GetCurrentTime());
        // Keeps records with UnixDay greater than currentDay minus 14, i.e. today and the 13 days
        // before. Example: for current day 20000 that is days 19987 to 20000.
        profile.PurchaseDayStats = purchaseDayStats.Values.Where(delegate(com.torvinex.pangolin.model.PurchaseDayStat s) {
            return s.UnixDay > currentDay - PlayerStats.LastDaySpendSearchLimit;
        }).ToArray();
        profile.LastLoginTimes = lastLoginTimes.ToArray();
    }
    /// <summary>
    /// Uses the day number from ServerTime, as UpdateAverage and UpdateLastDaySpend do.
    /// </summary>
    public void AddToPurchaseDayStat(int usdCentsValue) {
        int a = DateUtils.DateTimeToUnixDays(ServerTime.Instance.GetCurrentTime());
        AddToPurchaseDayStat(usdCentsValue, a);
    }
    public void AddToPurchaseDayStat(int usdCentsValue, int currentDay) {
        com.torvinex.pangolin.model.PurchaseDayStat a = com.torvinex.pangolin.util.EnumerableExt.Ensure(purchaseDayStats, currentDay);
        // UnixDay is set to the key day so the record matches the key it is stored under. Rolling
        // stats and the last purchase are then recomputed before the profile is marked dirty.
        a.UnixDay = currentDay;
        a.PurchasesCount++;
        a.UsdCentsSpent += usdCentsValue;
        UpdatePurchaseDayStats();
        UpdateLastDaySpend(PlayerStats.LastDaySpendSearchLimit);
        Profile.MarkDirty();
    }
    private void UpdatePurchaseDayStats() {
        // Four windows of 14, 7, 3 and 1 days, each writing a count, a total and a mean. For the
        // 7-day window these are SA201, SA203 and SA202.
        UpdateAverage(PlayerStats.LastDaySpendSearchLimit, com.torvinex.pangolin.config.StatType.SA205, com.torvinex.pangolin.config.StatType.SA204, com.torvinex.pangolin.config.StatType.SA206);
        UpdateAverage(7, com.torvinex.pangolin.config.StatType.SA202, com.torvinex.pangolin.config.StatType.SA201, com.torvinex.pangolin.config.StatType.SA203);
        UpdateAverage(3, com.torvinex.pangolin.config.StatType.SA199, com.torvinex.pangolin.config.StatType.SA198, com.torvinex.pangolin.config.StatType.SA200);
        UpdateAverage(1, com.torvinex.pangolin.config.StatType.SA196, com.torvinex.pangolin.config.StatType.SA195, com.torvinex.pangolin.config.StatType.SA197);
    }
    /// <summary>
    /// Sums purchases over today and the range minus one days before it. The mean uses integer
    /// division and is 0 when there are no purchases. Example: range 3 with 2 purchases of 500
    /// cents in total today and 1 of 250 yesterday gives count 3, total 750 and mean 250.
    /// </summary>
    private void UpdateAverage(int range, com.torvinex.pangolin.config.StatType meanStat, com.torvinex.pangolin.config.StatType countStat, com.torvinex.pangolin.config.StatType totalStat) {
        int a = DateUtils.DateTimeToUnixDays(ServerTime.Instance.GetCurrentTime());
        long b = 0;
        long c = 0;
        for (int d = 0; d < range; d++) {
            int e = a - d;
            com.torvinex.pangolin.model.PurchaseDayStat f;
            if (purchaseDayStats.TryGetValue(e, out f)) {
                b += f.PurchasesCount;
                c += f.UsdCentsSpent;
            }
        }
        Set(countStat, b, null, false);
        Set(totalStat, c, null, false);
        Set(meanStat, b > 0 ? c / b : 0, null, false);
    }
    /// <summary>
    /// Scans from today backwards and stops at the most recent day that has a record.
    /// LastPurchaseDay is then server now minus that many days, with the time of day kept. If no
    /// day has a record, it becomes Profile.Time's now and LastPurchaseStat keeps its earlier
    /// value.
    /// </summary>
    private void UpdateLastDaySpend(int range = 14) {
        System.DateTime a = ServerTime.Instance.GetCurrentTime();
        int b = DateUtils.DateTimeToUnixDays(a);
        LastPurchaseDay = Profile.Time.GetUtcNow();
        for (int c = 0; c < range; c++) {
            int d = b - c;
            com.torvinex.pangolin.model.PurchaseDayStat e;
            if (purchaseDayStats.TryGetValue(d, out e)) {
                LastPurchaseDay = a.AddDays(-c);
                LastPurchaseStat = e;
                return;
            }
        }
    }
    public void RegisterLoginTime(System.DateTime dt) {
        _lastLoginTime = dt;
        // The newest time goes in front, then the list is cut to two. Example: [B] becomes [A, B]
        // with previous B; a later login C gives [C, A] and B is dropped.
        lastLoginTimes.Insert(0, DateUtils.DateTimeToUnixMs(dt));
        if (lastLoginTimes.Count > 2) {
            lastLoginTimes.RemoveRange(2, lastLoginTimes.Count - 2);
        }
        if (lastLoginTimes.Count > 1) {
            _previousLoginTime = DateUtils.UnixMsToDateTime(lastLoginTimes[1]);
        } else {
            // On the first recorded login, the previous login time is the same as the last one.
            _previousLoginTime = dt;
        }
        Profile.MarkDirty();
    }
    public long[] GetLastLoginTimes() {
        // Returns a copy, so callers cannot change the stored list.
        return lastLoginTimes.ToArray();
    }
    /// <summary>
    /// Compares and hashes the enum by its int value; StatStore uses it as the comparer for its
    /// stat keys.
    /// </summary>
    public class StatTypeComparer : System.Collections.Generic.IEqualityComparer<com.torvinex.pangolin.config.StatType> {
        public StatTypeComparer() {
        }
        public bool Equals(com.torvinex.pangolin.config.StatType x, com.torvinex.pangolin.config.StatType y) {
            return x == y;
        }
        public int GetHashCode(com.torvinex.pangolin.config.StatType obj) {
            return (int)obj;
        }
        public static readonly PlayerStats.StatTypeComparer Instance = new PlayerStats.StatTypeComparer();
    }
    /// <summary>
    /// Same int-based comparison for scopes; used for each stat's inner scope dictionary.
    /// </summary>
    public class StatScopeTypeComparer : System.Collections.Generic.IEqualityComparer<com.torvinex.pangolin.config.StatScopeType> {
        public StatScopeTypeComparer() {
        }
        public bool Equals(com.torvinex.pangolin.config.StatScopeType x, com.torvinex.pangolin.config.StatScopeType y) {
            return x == y;
        }
        public int GetHashCode(com.torvinex.pangolin.config.StatScopeType obj) {
            return (int)obj;
        }
        public static readonly PlayerStats.StatScopeTypeComparer Instance = new PlayerStats.StatScopeTypeComparer();
    }
    /// <summary>
    /// Same int-based equality and hashing for MissionTagType.
    /// </summary>
    public class MissionTagTypeComparer : System.Collections.Generic.IEqualityComparer<com.torvinex.pangolin.config.MissionTagType> {
        public MissionTagTypeComparer() {
        }
        public bool Equals(com.torvinex.pangolin.config.MissionTagType x, com.torvinex.pangolin.config.MissionTagType y) {
            return x == y;
        }
        public int GetHashCode(com.torvinex.pangolin.config.MissionTagType obj) {
            return (int)obj;
        }
        public static readonly PlayerStats.MissionTagTypeComparer Instance = new PlayerStats.MissionTagTypeComparer();
    }
    /// <summary>
    /// Selects how CheckConditions combines its results: And needs every condition true, Or needs
    /// any one.
    /// </summary>
    public enum TestTypes {
        And = 0,
        Or = 1,
    }
}
