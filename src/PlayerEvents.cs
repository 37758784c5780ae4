using System;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;

/// <summary>
/// Profile part for the live event the player takes part in and its mission.
/// </summary>
public class PlayerEvents : IProfileComponent
{
	private readonly PlayerProfile profile;

	public PlayerEvents(PlayerProfile profile)
	{
		this.profile = profile;
	}

	public EventEntryTO ActiveEvent
	{
		get { throw new NotImplementedException(); }
	}

	public PlayerMissions.MissionEntry ActiveMission
	{
		get { throw new NotImplementedException(); }
	}

	/// <summary>
	/// Starts and ends events as their times come.
	/// </summary>
	public void CheckEvents()
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Null when no end time is known.
	/// </summary>
	public TimeSpan? GetTimeUntilEventEnds()
	{
		throw new NotImplementedException();
	}

	public bool IsEventValid(EventTemplate eventTemplate)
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
