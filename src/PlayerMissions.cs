using System;
using System.Collections.Generic;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.model;

/// <summary>
/// Profile part for the player's daily and event missions: progress, resolution, refresh and the
/// mission rank. Every mission of the config's mission table is a daily mission of the main menu
/// (MainMenu), which MissionHUD resolves after a race by its category (Resource or Stat). A
/// refresh gives a mission that is not active a fresh entry that starts from the stat's current
/// value; once the day has turned (UTC midnight plus the refresh offset) a refresh starts all of
/// them again. Each mission resolved gives a star; the stars the rank asks for complete it and
/// start the next one.
/// </summary>
public class PlayerMissions : IProfileComponent
{
	private readonly PlayerProfile profile;
	private readonly List<MissionEntry> missions = new List<MissionEntry>();
	// When the missions were last refreshed (server time), and the offset of the daily turn used.
	private DateTime refreshed;
	private int refreshOffsetSecs;
	private MissionRankTemplate rank;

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
				if (!IsMet(mission) && update.NewAmount - mission.Entry.Start >= mission.Template.Amount)
				{
					PangolinAnalytics.TrackMissionComplete(mission.Template.id, null);
				}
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
	/// The mission rank the player's stars count towards: the first rank of the config until one
	/// is completed.
	/// </summary>
	public MissionRankTemplate CurrentRank
	{
		get
		{
			MissionRankTemplate[] ranks = GameConfigHandler.Instance.Data.MissionRankDatabase;
			return rank ?? (ranks != null && ranks.Length > 0 ? ranks[0] : null);
		}
	}

	private static bool IsMet(MissionEntry mission)
	{
		return mission.Entry.Current - mission.Entry.Start >= mission.Template.Amount;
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
	/// complete, gives a mission star and fires MissionComplete and MissionResolved, then the
	/// rank's events when its stars are reached; a Fake one only yields it.
	/// </summary>
	public IEnumerable<MissionEntry> ResolveMissions(MissionCategoryType category, bool reverseMissions, OpTypes op)
	{
		List<MissionEntry> candidates = missions.FindAll(m => m.Template.Category == category);
		if (reverseMissions)
		{
			candidates.Reverse();
		}
		foreach (MissionEntry mission in candidates)
		{
			if (mission.Entry.Complete || !IsMet(mission))
			{
				continue;
			}
			if (op == OpTypes.Real)
			{
				mission.Entry.Complete = true;
				profile.Resources.Add(ResourceType.MissionStar, 1, false, false, RewardTerminal.RaceEnd);
				PangolinAnalytics.TrackMissionClaimed(mission.Template.id, null);
				profile.EventBus.Fire(new MissionComplete {mission = mission});
				profile.EventBus.Fire(new MissionResolved {mission = mission});
				CheckRankComplete();
				profile.MarkDirty();
			}
			yield return mission;
		}
	}

	/// <summary>
	/// Once the stars reach what the current rank asks for, they are spent on it: the rank is
	/// complete (MissionRankComplete) and the next one starts (MissionRankStarted).
	/// </summary>
	private void CheckRankComplete()
	{
		MissionRankTemplate current = CurrentRank;
		if (current == null || profile.Resources.Get(ResourceType.MissionStar) < current.Stars)
		{
			return;
		}
		profile.Resources.Set(ResourceType.MissionStar, profile.Resources.Get(ResourceType.MissionStar) - current.Stars, RewardTerminal.RaceEnd);
		rank = GameConfigHandler.Instance.GetNextMissionRank(current);
		profile.EventBus.Fire(new MissionRankComplete {missionRank = current});
		profile.EventBus.Fire(new MissionRankStarted {missionRank = rank});
	}

	/// <summary>
	/// The server time of the next daily turn after the last refresh.
	/// </summary>
	public DateTime CalculateTimeJobsRecharged()
	{
		return GetDayStart(refreshed, refreshOffsetSecs).AddDays(1);
	}

	/// <summary>
	/// Refreshes the daily missions once the daily turn has passed, dropping the old day's
	/// entries. Called every frame outside races.
	/// </summary>
	public void CheckForJobRefresh()
	{
		if (ServerTime.Instance.GetCurrentTime() < CalculateTimeJobsRecharged())
		{
			return;
		}
		RefreshDailyMissions(true, true, refreshOffsetSecs, MissionCategoryType.MainMenu);
	}

	/// <summary>
	/// Fills the missions of the category (the main menu's, MainMenu, are all the daily ones);
	/// with force even before the daily turn, without it nothing happens until the turn. offset is
	/// the time of the daily turn after UTC midnight, in seconds. Each new entry fires
	/// MissionUpdated when fireEvents is set.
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
			// A new day starts the daily missions again: the old day's entries are dropped.
			missions.Clear();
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
			if (template == null || (category != MissionCategoryType.MainMenu && template.Category != category) || GetActiveMission(template.id) != null)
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
			profile.MarkDirty();
			PangolinAnalytics.TrackMissionStart(template.id, null);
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
		refreshed = DateTime.FromBinary(userProfile.MissionsRefreshed);
		refreshOffsetSecs = userProfile.MissionsRefreshOffsetSecs;
		rank = Array.Find(GameConfigHandler.Instance.Data.MissionRankDatabase ?? new MissionRankTemplate[0], r => r.id == userProfile.MissionRank);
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
				Category = mission.Template.Category,
				Start = mission.Entry.Start,
				Current = mission.Entry.Current,
				Complete = mission.Entry.Complete,
			});
		}
		userProfile.Missions = entries.ToArray();
		userProfile.MissionsRefreshed = refreshed.ToBinary();
		userProfile.MissionsRefreshOffsetSecs = refreshOffsetSecs;
		userProfile.MissionRank = rank != null ? rank.id : null;
	}

	public void Dispose()
	{
		profile.EventBus.RemoveListener<StatUpdate>(HandleStatUpdate);
	}
}
