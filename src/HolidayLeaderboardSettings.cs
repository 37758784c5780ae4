using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;

/// <summary>
/// Leaderboard settings of a holiday's leaderboard: its own disk cache, no bots (ranks give
/// reward tiers), and the local row taken from profile stats while the player's holiday runs.
/// </summary>
public class HolidayLeaderboardSettings : ILeaderboardModelSettings
{
	private readonly PlayerHolidays holidays;

	public HolidayLeaderboardSettings(PlayerHolidays holidays)
	{
		this.holidays = holidays;
	}

	public string LeagueCacheFilename
	{
		get { return "HolidayLeaderboardCache.json"; }
	}

	public string SeenLeaguePlayerScoresPrefName
	{
		get { return "SeenHolidayRankPositions"; }
	}

	/// <summary>
	/// The holiday races' total score; its high score (PserHighScore) is kept apart from HighScore.
	/// </summary>
	public StatType ScoreStat
	{
		get { return StatType.TotalPserScore; }
	}

	public bool AllowBots
	{
		get { return false; }
	}

	public bool OnlyReplaceSelf
	{
		get { return false; }
	}

	public string LogCh
	{
		get { return "Holiday"; }
	}

	public void SetLeaguePosition(int i)
	{
		holidays.SetLeaderboardPosition(i);
	}

	/// <summary>
	/// Only until the player's leaderboard group ends does the live score stand for the player's row.
	/// </summary>
	public bool ShouldReplaceLocalPlayerWithProfileData()
	{
		return holidays.LeaderboardGroupId != null && App.Instance.Profile.Time.GetUtcNow() < holidays.LeaderboardGroupEndTime;
	}
}
