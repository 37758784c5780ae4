using System;
using System.Collections.Generic;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.model;

/// <summary>
/// Profile part for the player's currencies, level and keys. Amounts are kept per resource type;
/// the level is kept under USER_LEVEL (never below 1) and rises as the XP total reaches the
/// XpRequired of the next level in the config. Keys (_keys) recharge one at a time up to their
/// cap, at the pace the resource config gives, sped up by the player's buffs.
/// </summary>
public class PlayerResources : IPlayerResources, IProfileComponent
{
	private const ResourceType KeyType = ResourceType._keys;

	private readonly PlayerProfile profile;
	private readonly Dictionary<ResourceType, int> amounts = new Dictionary<ResourceType, int>();
	// Server time from which the next key is counted.
	private DateTime keyRechargeStart;
	private bool listening;

	public PlayerResources(PlayerProfile profile)
	{
		this.profile = profile;
	}

	public int Level
	{
		get { return Math.Max(1, Get(ResourceType.USER_LEVEL)); }
	}

	public PlayerLevelTemplate LevelConfig
	{
		get { return GetLevel(Level); }
	}

	/// <summary>
	/// Null at the last level of the config.
	/// </summary>
	public PlayerLevelTemplate NextLevel
	{
		get { return GetLevel(Level + 1); }
	}

	/// <summary>
	/// Starts listening to the profile's own resource changes. PlayerProfile calls it once every
	/// part it hands to the counters exists. Each added or set amount is passed on as a
	/// ResourceChangedEvent with the new total.
	/// </summary>
	public void AddInternalChangedListener()
	{
		if (listening)
		{
			return;
		}
		listening = true;
		profile.EventBus.AddListener<ResourceAddedEvent>(HandleResourceAdded);
		profile.EventBus.AddListener<ResourceSetEvent>(HandleResourceSet);
	}

	private void HandleResourceAdded(ResourceAddedEvent e)
	{
		profile.EventBus.Fire(new ResourceChangedEvent {type = e.type, newValue = Get(e.type), delta = e.delta, terminal = e.terminal});
	}

	private void HandleResourceSet(ResourceSetEvent e)
	{
		profile.EventBus.Fire(new ResourceChangedEvent {type = e.type, newValue = e.newValue, delta = 0, terminal = e.terminal});
	}

	public int Get(ResourceType resourceType)
	{
		int amount;
		return amounts.TryGetValue(resourceType, out amount) ? amount : 0;
	}

	/// <summary>
	/// The cap from the resource config; -1 when the type has none.
	/// </summary>
	public int GetCap(ResourceType type)
	{
		ResourceConfig config = GetResourceConfig(type);
		return config != null && config.cap > 0 ? config.cap : -1;
	}

	public bool CanAfford(ResourceType type, int amount)
	{
		return Get(type) >= amount;
	}

	/// <summary>
	/// A null cost is free.
	/// </summary>
	public bool CanAfford(Resource res)
	{
		return res == null || CanAfford(res.type, res.amount);
	}

	public PlayerLevelTemplate GetLevel(int level)
	{
		return GameConfigHandler.Instance.GetPlayerLevel(level);
	}

	public void Spend(Resource resource, RewardTerminal terminal)
	{
		if (resource != null)
		{
			Spend(resource.type, resource.amount, terminal);
		}
	}

	/// <summary>
	/// Takes the amount off without any check; callers test CanAfford first.
	/// </summary>
	public void Spend(ResourceType resourceType, int value, RewardTerminal terminal)
	{
		Change(resourceType, -value, 0, true, terminal);
	}

	public int Add(Resource resource, bool modifiedByLevel, bool autoUpdateUI, bool applyPermanentBuffModifiers, RewardTerminal terminal)
	{
		if (resource == null)
		{
			return 0;
		}
		int amount = modifiedByLevel ? resource.GetModifiedCurrencyAmount(Level) : resource.amount;
		return Add(resource.type, amount, autoUpdateUI, applyPermanentBuffModifiers, terminal);
	}

	/// <summary>
	/// Adds the delta, plus the permanent buff bonus on gains when asked, stopping at the cap
	/// unless the soft cap flag is on. Returns the amount actually added.
	/// </summary>
	public int Add(ResourceType resourceType, int requestedDelta, bool autoUpdateUI, bool applyPermanentBuffModifiers, RewardTerminal terminal)
	{
		int bonus = 0;
		if (applyPermanentBuffModifiers && requestedDelta > 0)
		{
			bonus = profile.Buffs.GetPermanentBonusResourceAmount(resourceType, requestedDelta);
		}
		return Change(resourceType, requestedDelta, bonus, autoUpdateUI, terminal);
	}

	private int Change(ResourceType type, int delta, int bonus, bool autoUpdateUI, RewardTerminal terminal)
	{
		int old = Get(type);
		int total = old + delta + bonus;
		int cap = GetCap(type);
		if (delta + bonus > 0 && cap >= 0 && !FeatureFlags.FuelSoftCap)
		{
			total = Math.Min(total, Math.Max(old, cap));
		}
		if (type == KeyType && cap >= 0 && old >= cap && total < cap)
		{
			// A full key store starts recharging from the moment it drops below the cap.
			keyRechargeStart = ServerTime.Instance.GetCurrentTime();
		}

		amounts[type] = total;
		int added = total - old;
		if (added == 0 && delta + bonus == 0)
		{
			return 0;
		}

		profile.EventBus.Fire(new ResourceAddedEvent {type = type, delta = added, terminal = terminal});
		if (autoUpdateUI)
		{
			int shownBonus = Math.Min(bonus, Math.Max(0, added));
			profile.EventBus.Fire(new UpdateUICurrencyEvent {resourceType = type, delta = added - shownBonus, bonusDelta = shownBonus});
		}
		if (type == ResourceType.XP)
		{
			CheckLevelUp();
		}
		profile.MarkDirty();
		return added;
	}

	private void CheckLevelUp()
	{
		int oldLevel = Level;
		int level = oldLevel;
		int xp = Get(ResourceType.XP);
		for (PlayerLevelTemplate next = GetLevel(level + 1); next != null && xp >= next.XpRequired; next = GetLevel(level + 1))
		{
			level++;
		}
		if (level != oldLevel)
		{
			amounts[ResourceType.USER_LEVEL] = level;
			profile.EventBus.Fire(new LevelUpEvent {OldLevel = oldLevel, NewLevel = level});
		}
	}

	public void Set(ResourceType resourceType, int value, RewardTerminal terminal)
	{
		amounts[resourceType] = value;
		profile.EventBus.Fire(new ResourceSetEvent {type = resourceType, newValue = value, terminal = terminal});
		profile.MarkDirty();
	}

	/// <summary>
	/// Adds the keys recharged since the last one, up to the cap. Called every frame outside races.
	/// </summary>
	public void CheckForKeyRefresh()
	{
		ResourceConfig config = GetResourceConfig(KeyType);
		if (config == null || config.cap <= 0 || config.rechargeSecs <= 0)
		{
			return;
		}

		DateTime now = ServerTime.Instance.GetCurrentTime();
		int held = Get(KeyType);
		if (held >= config.cap)
		{
			keyRechargeStart = now;
			return;
		}

		double period = GetKeyRechargeSeconds(config, now);
		double elapsed = (now - keyRechargeStart).TotalSeconds;
		if (elapsed < period)
		{
			return;
		}

		int due = (int)Math.Min(config.cap - held, Math.Floor(elapsed / period));
		keyRechargeStart = held + due >= config.cap ? now : keyRechargeStart.AddSeconds(due * period);
		Add(KeyType, due, true, false, RewardTerminal.NullOrReset);
	}

	/// <summary>
	/// Spends the one fuel a race costs: a key for a league race (below their cap the keys then
	/// recharge), or holiday fuel for a holiday race, the fuel collected from pickups once the
	/// rest is gone. False, spending nothing, when there is none. The race's boosts (andBuffBoosts)
	/// are not fuel: PlayerRaceBoosts uses them up as the race starts.
	/// </summary>
	public bool SpendFuel(ResourceType raceCostType, bool andBuffBoosts)
	{
		ResourceType type = raceCostType == ResourceType._holidayFuel && !CanAfford(raceCostType, 1) ? ResourceType._holidayFuelPickup : raceCostType;
		if (!CanAfford(type, 1))
		{
			return false;
		}
		Spend(type, 1, RewardTerminal.DefaultRaceReward);
		return true;
	}

	/// <summary>
	/// The server time at which the keys are full again; now when they already are.
	/// </summary>
	public DateTime CalculateTimeKeysRecharged()
	{
		DateTime now = ServerTime.Instance.GetCurrentTime();
		ResourceConfig config = GetResourceConfig(KeyType);
		int held = Get(KeyType);
		if (config == null || config.cap <= 0 || config.rechargeSecs <= 0 || held >= config.cap)
		{
			return now;
		}
		return keyRechargeStart.AddSeconds((config.cap - held) * GetKeyRechargeSeconds(config, now));
	}

	/// <summary>
	/// Zero when the keys are full or do not recharge.
	/// </summary>
	public TimeSpan GetTimeUntilNextKey()
	{
		DateTime now = ServerTime.Instance.GetCurrentTime();
		ResourceConfig config = GetResourceConfig(KeyType);
		if (config == null || config.cap <= 0 || config.rechargeSecs <= 0 || Get(KeyType) >= config.cap)
		{
			return TimeSpan.Zero;
		}
		TimeSpan remaining = keyRechargeStart.AddSeconds(GetKeyRechargeSeconds(config, now)) - now;
		return remaining > TimeSpan.Zero ? remaining : TimeSpan.Zero;
	}

	private double GetKeyRechargeSeconds(ResourceConfig config, DateTime atTime)
	{
		float multiplier = profile.Buffs.GetKeyRechargeRateMultiplier(atTime);
		return multiplier > 0f ? config.rechargeSecs / multiplier : config.rechargeSecs;
	}

	private static ResourceConfig GetResourceConfig(ResourceType type)
	{
		ResourcesConfig resourcesConfig = GameConfigHandler.Instance.Data.ResourcesConfig;
		if (resourcesConfig == null || resourcesConfig.resources == null)
		{
			return null;
		}
		foreach (ResourceConfig config in resourcesConfig.resources)
		{
			if (config != null && config.resource == type)
			{
				return config;
			}
		}
		return null;
	}

	public void PopulateFromTO(UserProfileTO userProfile)
	{
		amounts.Clear();
		foreach (Resource resource in userProfile.Resources)
		{
			amounts[resource.type] = resource.amount;
		}
		keyRechargeStart = DateTime.FromBinary(userProfile.KeyRechargeStart);
	}

	public void PopulateToTO(UserProfileTO userProfile)
	{
		var resources = new List<Resource>(amounts.Count);
		foreach (var pair in amounts)
		{
			resources.Add(new Resource {type = pair.Key, amount = pair.Value});
		}
		userProfile.Resources = resources.ToArray();
		userProfile.KeyRechargeStart = keyRechargeStart.ToBinary();
	}

	public void Dispose()
	{
		if (listening)
		{
			listening = false;
			profile.EventBus.RemoveListener<ResourceAddedEvent>(HandleResourceAdded);
			profile.EventBus.RemoveListener<ResourceSetEvent>(HandleResourceSet);
		}
	}
}
