using System;
using com.torvinex.eventbus;
using com.torvinex.pangolin.model;

/// <summary>
/// Profile part that keeps counters checked against the other parts. PlayerProfile adds it last, so it loads and saves after every other part.
/// </summary>
public class PlayerCounters : IProfileComponent
{
	private readonly IEventBus eventBus;
	private readonly IPlayerProfile profile;
	private readonly ILeagueTierProvider tierProvider;
	private readonly PlayerResources resources;
	private readonly PlayerStats stats;

	public PlayerCounters(IEventBus eventBus, IPlayerProfile profile, ILeagueTierProvider tierProvider, PlayerResources resources, PlayerStats stats)
	{
		this.eventBus = eventBus;
		this.profile = profile;
		this.tierProvider = tierProvider;
		this.resources = resources;
		this.stats = stats;
	}

	public void PopulateFromTO(UserProfileTO userProfile)
	{
		// The counters are read from the other parts, so this part saves nothing of its own.
	}

	public void PopulateToTO(UserProfileTO userProfile)
	{
		// The counters are read from the other parts, so this part saves nothing of its own.
	}

	public void Dispose()
	{
	}
}
