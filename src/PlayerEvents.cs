using System;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.model;

/// <summary>
/// Profile part for the live event the player takes part in and its mission. The active event is
/// the latest event of the config whose start time (server time) has passed; it ends when a later
/// event starts.
/// </summary>
public class PlayerEvents : IProfileComponent
{
	private readonly PlayerProfile profile;
	private EventEntryTO activeEvent;

	public PlayerEvents(PlayerProfile profile)
	{
		this.profile = profile;
	}

	/// <summary>
	/// Null while no event is active.
	/// </summary>
	public EventEntryTO ActiveEvent
	{
		get { return activeEvent; }
	}

	/// <summary>
	/// The mission of the active event, as PlayerMissions keeps it.
	/// </summary>
	public PlayerMissions.MissionEntry ActiveMission
	{
		get { return profile.Missions.GetActiveEventMission(); }
	}

	/// <summary>
	/// Starts and ends events as their times come. Does nothing while live events are switched
	/// off.
	/// </summary>
	public void CheckEvents()
	{
		if (!FeatureFlags.LiveEvents)
		{
			return;
		}

		EventTemplate current = GetStartedEvent(ServerTime.Instance.GetCurrentTime());
		string currentId = current != null ? current.id : null;
		string activeId = activeEvent != null ? activeEvent.ActiveEvent : null;
		if (currentId == activeId)
		{
			return;
		}

		if (activeEvent != null)
		{
			EventEntryTO finished = activeEvent;
			activeEvent = null;
			profile.EventBus.Fire(new EventFinishedEvent {entry = finished});
		}
		if (current != null)
		{
			activeEvent = new EventEntryTO {ActiveEvent = current.id};
			profile.EventBus.Fire(new EventStartedEvent {entry = activeEvent});
		}
		profile.MarkDirty();
	}

	/// <summary>
	/// The time until the next event of the config starts and so ends this one. Null when no event
	/// is active or none follows it.
	/// </summary>
	public TimeSpan? GetTimeUntilEventEnds()
	{
		EventTemplate active = activeEvent != null ? GameConfigHandler.Instance.Data.GetEventDatabaseById(activeEvent.ActiveEvent) : null;
		if (active == null)
		{
			return null;
		}

		EventTemplate next = null;
		foreach (EventTemplate template in GameConfigHandler.Instance.Data.EventDatabase ?? new EventTemplate[0])
		{
			if (template != null && template.StartDate > active.StartDate && (next == null || template.StartDate < next.StartDate))
			{
				next = template;
			}
		}
		if (next == null)
		{
			return null;
		}
		return next.StartDate - ServerTime.Instance.GetCurrentTime();
	}

	/// <summary>
	/// True for an event of the config, started or still to come (its start reminders are
	/// scheduled before it starts).
	/// </summary>
	public bool IsEventValid(EventTemplate eventTemplate)
	{
		return eventTemplate != null
			&& GameConfigHandler.Instance.Data.GetEventDatabaseById(eventTemplate.id) != null;
	}

	private EventTemplate GetStartedEvent(DateTime now)
	{
		EventTemplate latest = null;
		foreach (EventTemplate template in GameConfigHandler.Instance.Data.EventDatabase ?? new EventTemplate[0])
		{
			if (template != null && now >= template.StartDate && (latest == null || template.StartDate > latest.StartDate))
			{
				latest = template;
			}
		}
		return latest;
	}

	public void PopulateFromTO(UserProfileTO userProfile)
	{
		activeEvent = userProfile.ActiveEvent;
	}

	public void PopulateToTO(UserProfileTO userProfile)
	{
		userProfile.ActiveEvent = activeEvent;
	}

	public void Dispose()
	{
	}
}
