using System;
using com.torvinex.pangolin.config;

/// <summary>
/// Leaderboard settings of a holiday's leaderboard.
/// </summary>
public class HolidayLeaderboardSettings : ILeaderboardModelSettings
{
	public string LeagueCacheFilename
	{
		get { throw new NotImplementedException(); }
	}

	public string SeenLeaguePlayerScoresPrefName
	{
		get { throw new NotImplementedException(); }
	}

	public StatType ScoreStat
	{
		get { throw new NotImplementedException(); }
	}

	public bool AllowBots
	{
		get { throw new NotImplementedException(); }
	}

	public bool OnlyReplaceSelf
	{
		get { throw new NotImplementedException(); }
	}

	public string LogCh
	{
		get { throw new NotImplementedException(); }
	}

	public void SetLeaguePosition(int i)
	{
		throw new NotImplementedException();
	}

	public bool ShouldReplaceLocalPlayerWithProfileData()
	{
		throw new NotImplementedException();
	}
}
