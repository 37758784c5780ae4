/*
 * Leaderboard models pair league room entries with settings that supply a cache filename, a
 * seen-scores preference name, the score stat, bot and self-replacement flags, and LogCh.
 */
using System.Collections.Generic;
using com.torvinex.pangolin.config;

public interface ILeaderboardModel {
    List<LeagueRoomEntryModel> Entries { get; }
    ILeaderboardModelSettings Settings { get; }
}

public interface ILeaderboardModelSettings {
    string LeagueCacheFilename { get; }
    string SeenLeaguePlayerScoresPrefName { get; }
    StatType ScoreStat { get; }
    bool AllowBots { get; }
    bool OnlyReplaceSelf { get; }
    string LogCh { get; }

    void SetLeaguePosition(int i);

    bool ShouldReplaceLocalPlayerWithProfileData();
}
