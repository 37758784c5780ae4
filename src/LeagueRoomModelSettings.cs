/*
 * Settings for the league board: it caches to LeagueCache.json, keeps seen scores under a fixed
 * pref key, scores from the current week's league stat, allows bots, always removes and re-appends
 * the local row, and writes the zero-based position to the profile's LeaguePosition.
 */
using com.torvinex.pangolin.config;

public class LeagueRoomModelSettings : ILeaderboardModelSettings
{
  public string LeagueCacheFilename
  {
    get { return "LeagueCache.json"; }
  }

  public string SeenLeaguePlayerScoresPrefName
  {
    get { return "SeenRankPositions"; }
  }

  public StatType ScoreStat
  {
    get { return StatType.CURRENT_WEEK_LEAGUE_SCORE; }
  }

  public bool AllowBots
  {
    get { return true; }
  }

  public bool OnlyReplaceSelf
  {
    get { return false; }
  }

  public string LogCh
  {
    get { return "Leagues"; }
  }

  public void SetLeaguePosition(int i)
  {
    App.Instance.Profile.LeaguePosition = i;
  }

  public bool ShouldReplaceLocalPlayerWithProfileData()
  {
    return true;
  }
}
