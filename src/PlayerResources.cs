using System;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;

/// <summary>
/// Profile part for the player's currencies, level and keys.
/// </summary>
public class PlayerResources : IPlayerResources, IProfileComponent
{
	private readonly PlayerProfile profile;

	public PlayerResources(PlayerProfile profile)
	{
		this.profile = profile;
	}

	public int Level
	{
		get { throw new NotImplementedException(); }
	}

	public PlayerLevelTemplate LevelConfig
	{
		get { throw new NotImplementedException(); }
	}

	public PlayerLevelTemplate NextLevel
	{
		get { throw new NotImplementedException(); }
	}

	/// <summary>
	/// Starts listening to the profile's own resource changes. PlayerProfile calls it once every
	/// part it hands to the counters exists.
	/// </summary>
	public void AddInternalChangedListener()
	{
		throw new NotImplementedException();
	}

	public int Get(ResourceType resourceType)
	{
		throw new NotImplementedException();
	}

	public int GetCap(ResourceType type)
	{
		throw new NotImplementedException();
	}

	public bool CanAfford(ResourceType type, int amount)
	{
		throw new NotImplementedException();
	}

	public bool CanAfford(Resource res)
	{
		throw new NotImplementedException();
	}

	public PlayerLevelTemplate GetLevel(int level)
	{
		throw new NotImplementedException();
	}

	public void Spend(Resource resource, RewardTerminal terminal)
	{
		throw new NotImplementedException();
	}

	public void Spend(ResourceType resourceType, int value, RewardTerminal terminal)
	{
		throw new NotImplementedException();
	}

	public int Add(Resource resource, bool modifiedByLevel, bool autoUpdateUI, bool applyPermanentBuffModifiers, RewardTerminal terminal)
	{
		throw new NotImplementedException();
	}

	public int Add(ResourceType resourceType, int requestedDelta, bool autoUpdateUI, bool applyPermanentBuffModifiers, RewardTerminal terminal)
	{
		throw new NotImplementedException();
	}

	public void Set(ResourceType resourceType, int value, RewardTerminal terminal)
	{
		throw new NotImplementedException();
	}

	public void CheckForKeyRefresh()
	{
		throw new NotImplementedException();
	}

	public bool SpendFuel(ResourceType raceCostType, bool andBuffBoosts)
	{
		throw new NotImplementedException();
	}

	public DateTime CalculateTimeKeysRecharged()
	{
		throw new NotImplementedException();
	}

	public TimeSpan GetTimeUntilNextKey()
	{
		throw new NotImplementedException();
	}

	public void PopulateFromTO(UserProfileTO userProfile)
	{
		throw new NotImplementedException();
	}

	public void PopulateToTO(UserProfileTO userProfile)
	{
		throw new NotImplementedException();
	}

	public void Dispose()
	{
		throw new NotImplementedException();
	}
}
