using System.Collections.Generic;
using com.torvinex.eventbus;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;

/// <summary>
/// Amounts of resources by type, with changes reported on its own event bus. A race collects its
/// takings in one, and the vault is one.
/// </summary>
public class ResourcesCollection : IResourceSource
{
	public readonly Dictionary<ResourceType, int> ResourcesByType = new Dictionary<ResourceType, int>();

	public ResourcesCollection(EventBus eventBus)
	{
		EventBus = eventBus;
	}

	public EventBus EventBus { get; private set; }

	/// <summary>
	/// The amount held of a type; a type never added holds 0.
	/// </summary>
	public int Get(ResourceType resourceType)
	{
		int amount;
		return ResourcesByType.TryGetValue(resourceType, out amount) ? amount : 0;
	}

	/// <summary>
	/// The most of a type this collection holds; -1 means no cap, as here.
	/// </summary>
	public virtual int GetCap(ResourceType type)
	{
		return -1;
	}

	/// <summary>
	/// Adds the amount, stopping at the cap, and fires a ResourceAddedEvent with the amount that
	/// went in.
	/// </summary>
	public void Add(ResourceType type, int amount, RewardTerminal terminal)
	{
		int old = Get(type);
		int total = old + amount;
		int cap = GetCap(type);
		if (amount > 0 && cap >= 0)
		{
			total = System.Math.Min(total, System.Math.Max(old, cap));
		}
		ResourcesByType[type] = total;
		EventBus.Fire(new ResourceAddedEvent {type = type, delta = total - old, terminal = terminal});
	}

	/// <summary>
	/// Replaces the amount held and fires a ResourceSetEvent.
	/// </summary>
	public void Set(ResourceType type, int amount, RewardTerminal terminal)
	{
		ResourcesByType[type] = amount;
		EventBus.Fire(new ResourceSetEvent {type = type, newValue = amount, terminal = terminal});
	}

	public void Set(Resource resource, RewardTerminal terminal)
	{
		Set(resource.type, resource.amount, terminal);
	}

	/// <summary>
	/// One Resource for each type held, with the amount held.
	/// </summary>
	public Resource[] CreateTos()
	{
		var result = new Resource[ResourcesByType.Count];
		int i = 0;
		foreach (var pair in ResourcesByType)
		{
			result[i++] = new Resource { type = pair.Key, amount = pair.Value };
		}

		return result;
	}

	/// <summary>
	/// The extra resources a player buff would add on top of what is held here: each amount held
	/// times the buff's bonus percentage for its type, rounded down, as PlayerBuffs counts it. Types
	/// the buff gives nothing on are left out.
	/// </summary>
	public IEnumerable<Resource> ComputeBonusResources(PlayerBuffTemplate buff)
	{
		var result = new List<Resource>();
		foreach (var pair in ResourcesByType)
		{
			int bonus = pair.Value * PlayerBuffs.GetBonusPercent(buff, pair.Key) / 100;
			if (bonus > 0)
			{
				result.Add(new Resource { type = pair.Key, amount = bonus });
			}
		}
		return result;
	}
}
