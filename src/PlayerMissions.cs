using System;
using System.Collections.Generic;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;

/// <summary>
/// Profile part for the player's daily and event missions: progress, resolution and refresh.
/// </summary>
public class PlayerMissions : IProfileComponent
{
	private readonly PlayerProfile profile;

	public PlayerMissions(PlayerProfile profile)
	{
		this.profile = profile;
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
		get { throw new NotImplementedException(); }
	}

	/// <summary>
	/// The active entry of the mission with this id, or null.
	/// </summary>
	public MissionEntry GetActiveMission(string missionId)
	{
		throw new NotImplementedException();
	}

	public MissionEntry GetActiveEventMission()
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// True when an active mission counts this stat.
	/// </summary>
	public bool IsStatTracked(StatType stat)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Resolves the missions of a category one at a time as the result is enumerated, yielding each one resolved.
	/// </summary>
	public IEnumerable<MissionEntry> ResolveMissions(MissionCategoryType category, bool reverseMissions, OpTypes op)
	{
		throw new NotImplementedException();
	}

	public DateTime CalculateTimeJobsRecharged()
	{
		throw new NotImplementedException();
	}

	public void CheckForJobRefresh()
	{
		throw new NotImplementedException();
	}

	public void RefreshDailyMissions(bool force, bool fireEvents, int offset, MissionCategoryType category)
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
