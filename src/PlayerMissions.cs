using System;
using System.Collections.Generic;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.model;

/// <summary>
/// Profile part for the player's daily and event missions: progress, resolution and refresh.
/// Every mission of the config's mission table in a category is a daily mission of that category.
/// A refresh gives a mission of the category that is not active a fresh entry that starts from
/// the stat's current value; once the day has turned (UTC midnight plus the refresh offset) a
/// refresh starts all of them again.
/// </summary>
public class PlayerMissions : IProfileComponent
{
	private readonly PlayerProfile profile;
	private readonly List<MissionEntry> missions = new List<MissionEntry>();
	private readonly Dictionary<MissionEntry, MissionCategoryType> categories = new Dictionary<MissionEntry, MissionCategoryType>();
	// When the missions were last refreshed (server time), and the offset of the daily turn used.
	private DateTime refreshed;
	private int refreshOffsetSecs;

	public PlayerMissions(PlayerProfile profile)
	{
		this.profile = profile;
		profile.EventBus.AddListener<StatUpdate>(HandleStatUpdate);
	}

	/// <summary>
	/// Progress follows the General count of each open mission's stat.
	/// </summary>
	private void HandleStatUpdate(StatUpdate update)
	{
		if (update.TrackingScope != StatScopeType.General)
		{
			return;
		}
		foreach (MissionEntry mission in missions)
		{
			if (mission.Template.Stat == update.StatType && !mission.Entry.Complete && mission.Entry.Current != update.NewAmount)
			{
				mission.Entry.Current = update.NewAmount;
				profile.EventBus.Fire(new MissionUpdated {mission = mission});
				profile.MarkDirty();
			}
		}
	}

	/// <summary>
	/// One active mission: its config and the player's progress on it.
	/// </summary>
	public class MissionEntry
	{
		public MissionTemplate Template;
		public MissionProgress Entry;
	}

	/// <summary>
	/// Progress on a mission: the stat value when it started, the value now, and whether it is
	/// done.
	/// </summary>
	public class MissionProgress
	{
		public long Start;
		public long Current;
		public bool Complete;
	}

	public int ActiveMissionCount
	{
		get { return missions.Count; }
	}

	/// <summary>
	/// The active entry of the mission with this id, or null.
	/// </summary>
	public MissionEntry GetActiveMission(string missionId)
	{
		foreach (MissionEntry mission in missions)
		{
			if (mission.Template.id == missionId)
			{
				return mission;
			}
		}
		return null;
	}

	/// <summary>
	/// The mission of the live event the player is in. The config gives events no missions and
	/// the saved event entry names none, so there is never one here: null.
	/// </summary>
	public MissionEntry GetActiveEventMission()
	{
		return null;
	}

	/// <summary>
	/// True when an active mission counts this stat.
	/// </summary>
	public bool IsStatTracked(StatType stat)
	{
		foreach (MissionEntry mission in missions)
		{
			if (mission.Template.Stat == stat)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Resolves the missions of a category one at a time as the result is enumerated, yielding each one resolved.
	/// A mission resolves once its stat has risen by the mission's amount: a Real resolve marks it
	/// complete, gives a mission star and fires MissionComplete and MissionResolved; a Fake one
	/// only yields it.
	/// </summary>
	public IEnumerable<MissionEntry> ResolveMissions(MissionCategoryType category, bool reverseMissions, OpTypes op)
	{
		List<MissionEntry> candidates = missions.FindAll(m => categories[m] == category);
		if (reverseMissions)
		{
			candidates.Reverse();
		}
		foreach (MissionEntry mission in candidates)
		{
			if (mission.Entry.Complete || mission.Entry.Current - mission.Entry.Start < mission.Template.Amount)
			{
				continue;
			}
			if (op == OpTypes.Real)
			{
				mission.Entry.Complete = true;
				profile.Resources.Add(ResourceType.MissionStar, 1, false, false, RewardTerminal.RaceEnd);
				profile.EventBus.Fire(new MissionComplete {mission = mission});
				profile.EventBus.Fire(new MissionResolved {mission = mission});
				profile.MarkDirty();
			}
			yield return mission;
		}
	}

	/// <summary>
	/// The server time of the next daily turn after the last refresh.
	/// </summary>
	public DateTime CalculateTimeJobsRecharged()
	{
		return GetDayStart(refreshed, refreshOffsetSecs).AddDays(1);
	}

	/// <summary>
	/// Refreshes the missions of every category once the daily turn has passed: the first refresh
	/// drops the old day's entries and each fills its category. Called every frame outside races.
	/// </summary>
	public void CheckForJobRefresh()
	{
		if (ServerTime.Instance.GetCurrentTime() < CalculateTimeJobsRecharged())
		{
			return;
		}
		foreach (MissionCategoryType category in Enum.GetValues(typeof(MissionCategoryType)))
		{
			RefreshDailyMissions(true, true, refreshOffsetSecs, category);
		}
	}

	/// <summary>
	/// With force the category is filled even before the daily turn; without it nothing happens
	/// until the turn. offset is the time of the daily turn after UTC midnight, in seconds. Each
	/// new entry fires MissionUpdated when fireEvents is set.
	/// </summary>
	public void RefreshDailyMissions(bool force, bool fireEvents, int offset, MissionCategoryType category)
	{
		DateTime now = ServerTime.Instance.GetCurrentTime();
		bool newDay = now >= CalculateTimeJobsRecharged();
		if (!force && !newDay)
		{
			return;
		}

		if (newDay)
		{
			// A new day starts every category again, so all entries are dropped; the other
			// categories are filled again at their own refresh.
			missions.Clear();
			categories.Clear();
			refreshed = now;
			refreshOffsetSecs = offset;
			profile.MarkDirty();
		}

		MissionTemplate[] templates = GameConfigHandler.Instance.Data.MissionDatabase;
		if (templates == null)
		{
			return;
		}
		foreach (MissionTemplate template in templates)
		{
			if (template == null || template.Category != category || GetActiveMission(template.id) != null)
			{
				continue;
			}
			long start = profile.Stats.Get(template.Stat);
			var mission = new MissionEntry
			{
				Template = template,
				Entry = new MissionProgress {Start = start, Current = start, Complete = false},
			};
			missions.Add(mission);
			categories[mission] = category;
			profile.MarkDirty();
			if (fireEvents)
			{
				profile.EventBus.Fire(new MissionUpdated {mission = mission});
			}
		}
	}

	private static DateTime GetDayStart(DateTime time, int offsetSecs)
	{
		DateTime turn = time.Date.AddSeconds(offsetSecs);
		return time >= turn ? turn : turn.AddDays(-1);
	}

	/// <summary>
	/// Entries whose mission is no longer in the config are dropped.
	/// </summary>
	public void PopulateFromTO(UserProfileTO userProfile)
	{
		missions.Clear();
		categories.Clear();
		refreshed = DateTime.FromBinary(userProfile.MissionsRefreshed);
		refreshOffsetSecs = userProfile.MissionsRefreshOffsetSecs;
		MissionTemplate[] templates = GameConfigHandler.Instance.Data.MissionDatabase ?? new MissionTemplate[0];
		foreach (MissionEntryTO entry in userProfile.Missions)
		{
			MissionTemplate template = Array.Find(templates, t => t != null && t.id == entry.Id);
			if (template == null)
			{
				continue;
			}
			var mission = new MissionEntry
			{
				Template = template,
				Entry = new MissionProgress {Start = entry.Start, Current = entry.Current, Complete = entry.Complete},
			};
			missions.Add(mission);
			categories[mission] = entry.Category;
		}
	}

	public void PopulateToTO(UserProfileTO userProfile)
	{
		var entries = new List<MissionEntryTO>(missions.Count);
		foreach (MissionEntry mission in missions)
		{
			entries.Add(new MissionEntryTO
			{
				Id = mission.Template.id,
				Category = categories[mission],
				Start = mission.Entry.Start,
				Current = mission.Entry.Current,
				Complete = mission.Entry.Complete,
			});
		}
		userProfile.Missions = entries.ToArray();
		userProfile.MissionsRefreshed = refreshed.ToBinary();
		userProfile.MissionsRefreshOffsetSecs = refreshOffsetSecs;
	}

	public void Dispose()
	{
		profile.EventBus.RemoveListener<StatUpdate>(HandleStatUpdate);
	}
}
