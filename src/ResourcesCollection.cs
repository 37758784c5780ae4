using System.Collections.Generic;
using com.torvinex.eventbus;
using com.torvinex.pangolin.config;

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

	public virtual int GetCap(ResourceType type)
	{
		throw new System.NotImplementedException();
	}

	public void Add(ResourceType type, int amount, RewardTerminal terminal)
	{
		throw new System.NotImplementedException();
	}

	public void Set(ResourceType type, int amount, RewardTerminal terminal)
	{
		throw new System.NotImplementedException();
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
	/// The extra resources a player buff would add on top of what is held here.
	/// </summary>
	public IEnumerable<Resource> ComputeBonusResources(PlayerBuffTemplate buff)
	{
		throw new System.NotImplementedException();
	}
}
