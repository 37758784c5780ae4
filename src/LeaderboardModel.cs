/*
 * Holds one leaderboard as a list of entry models, filled either from server entries through
 * ReceiveNewData or from a JSON cache file through StartRefresh and LoadCache. When there is no
 * usable data and the settings allow it, generated bots are used instead. Both paths end in
 * FinalizeDataAndNotify, which may rebuild the local player's row from profile stats, sorts,
 * numbers ranks from 1, reports the local position through the settings, rewrites the cache and
 * fires RefreshLeagueRoomEntries. playerInfoCache maps clides to player info from earlier entries
 * and ReceiveNewPlayerInfo, and fills rows that arrive without info. Seen scores are kept in
 * PlayerPrefs and filtered against the current Entries.
 */
using System.Collections.Generic;
using JsonFx.Json;
using com.torvinex.pangolin;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;
using com.torvinex.pangolin.util;
using com.torvinex.pangolin.Network;
using TorviNex;
using System.IO;
using System.Diagnostics;
using UnityEngine;
using System.Linq;

public class LeaderboardModel : ILeaderboardModel
{
  /// <summary>
  /// Supplies every policy choice: the cache filename, the pref key, the score stat, bot use, how
  /// the local row is replaced, the log channel and where the position goes.
  /// </summary>
  private ILeaderboardModelSettings settings;

  /// <summary>
  /// Fired with the finished, ranked Entries at the end of every FinalizeDataAndNotify.
  /// </summary>
  public readonly Command<List<LeagueRoomEntryModel>> RefreshLeagueRoomEntries = new Command<List<LeagueRoomEntryModel>>();

  public List<LeagueRoomEntryModel> Entries { get; private set; }
  /// <summary>
  /// Keyed by clide and kept for the model's lifetime, so info seen in one refresh can fill rows
  /// from a later one.
  /// </summary>
  private readonly Dictionary<string, LeagueRoomPlayerInfoTO> playerInfoCache = new Dictionary<string, LeagueRoomPlayerInfoTO>();

  public LeaderboardModel(ILeaderboardModelSettings settings)
  {
    this.settings = settings;
  }

  public ILeaderboardModelSettings Settings
  {
    get { return settings; }
  }

  public string LeagueCacheFilename
  {
    get { return settings.LeagueCacheFilename; }
  }

  private string SeenLeaguePlayerScoresPref
  {
    get { return settings.SeenLeaguePlayerScoresPrefName; }
  }

  /// <summary>
  /// The score comes from the local profile stat named by settings.ScoreStat, not from the server,
  /// so the player's row shows their current local score.
  /// </summary>
  private LeagueRoomEntryModel MakeLocalPlayerEntry()
  {
    PlayerProfile playerProfile = App.Instance.Profile;
    LeagueRoomEntryTO leagueRoomEntryTO = new LeagueRoomEntryTO();
    leagueRoomEntryTO.Clide=playerProfile.GetServerOrLocalClide();
    leagueRoomEntryTO.Score = playerProfile.Stats.Get(settings.ScoreStat);
    if (settings is HolidayLeaderboardSettings)
    {
      Logger.InfoCh("Holiday", "Setting local player score from stats", leagueRoomEntryTO.Score);
    }
    leagueRoomEntryTO.PlayerInfo = playerProfile.MakeLeagueRoomPlayerInfoTo();
    LeagueRoomEntryModel result = new LeagueRoomEntryModel(leagueRoomEntryTO);
    return result;
  }

  /// <summary>
  /// Entries is sorted by now, so i is a zero-based position. A clide listed twice reports its last
  /// index, and a missing clide leaves the stored position unchanged.
  /// </summary>
  private void UpdateLocalPlayerPositionInProfile()
  {
    App instance = App.Instance;
    if (!instance)
    {
      return;
    }
    string serverOrLocalClide = instance.Profile.GetServerOrLocalClide();
    for (int i = 0; i < this.Entries.Count; i++)
    {
      if (this.Entries[i].Clide == serverOrLocalClide)
      {
        settings.SetLeaguePosition(i);
      }
    }
  }

  /// <summary>
  /// The local row is replaced before sorting so it is ranked by its profile score. Ranks are
  /// numbered after the sort, and the cache is saved after ranking so the file holds final ranks.
  /// </summary>
  private void FinalizeDataAndNotify()
  {
    if (settings.ShouldReplaceLocalPlayerWithProfileData())
    {
      string playerClide = App.Instance.Profile.GetServerOrLocalClide();
      if (settings.OnlyReplaceSelf)
      {
        // With OnlyReplaceSelf, an existing row is swapped in place, so a player absent from the
        // board stays absent. The other branch removes every copy and appends one, so the player
        // appears exactly once.
        int index = this.Entries.FindIndex((LeagueRoomEntryModel e) => e.Clide == playerClide);
        if (index >= 0 && index < this.Entries.Count)
        {
          this.Entries[index] = MakeLocalPlayerEntry();
        }
      }
      else
      {
        Entries.RemoveAll((LeagueRoomEntryModel e) => e.Clide == playerClide);
        Entries.Add(MakeLocalPlayerEntry());
      }
    }
    LeaderboardHelpers.SortLeaderboard(Entries, (LeagueRoomEntryModel e) => e.Clide, (LeagueRoomEntryModel e) => e.Score);
    FixRanks(Entries);
    UpdateLocalPlayerPositionInProfile();
    SaveCache();
    RefreshLeagueRoomEntries.Fire(Entries);
  }

  /// <summary>
  /// The Conditional attribute removes calls to this method unless DEBUG is defined. It writes one
  /// tab-separated line per entry: rank, name, score with two decimals, and clide.
  /// </summary>
  [Conditional("DEBUG")]
  private void DebugDumpEntries()
  {
    List<LeagueRoomEntryModel> entries = Entries;
    CharArray s = Logger.Start();
    s.Write("LeaderboardModel.FinalizeDataAndNotify:");
    foreach (LeagueRoomEntryModel item in entries)
    {
      s.Write("\n\t").Write(item.Rank)
        .Write('\t')
        .Write(item.Name)
        .Write('\t')
        .Write((float)item.Score, 2, 0)
        .Write('\t')
        .Write(item.Clide);
    }
    Logger.Debug(s, settings.LogCh);
  }

  /// <summary>
  /// Info with a null or empty clide is skipped. Later info for the same clide overwrites the
  /// earlier one.
  /// </summary>
  public void ReceiveNewPlayerInfo(IList<LeagueRoomPlayerInfoTO> infos)
  {
    for (int i = 0; i < infos.Count; i++)
    {
      LeagueRoomPlayerInfoTO playerInfo = infos[i];
      if (!string.IsNullOrEmpty(playerInfo.Clide))
      {
        playerInfoCache[playerInfo.Clide] = playerInfo;
      }
    }
  }

  /// <summary>
  /// Appends to the caller's list; it does not clear it. An entry is listed when it has no info and
  /// its clide is not cached. A clide that appears twice is added twice.
  /// </summary>
  public void GetMissingInfo(LeagueRoomEntryTO[] entries, List<string> clides)
  {
    for (int i = 0; i < entries.Length; i++)
    {
      LeagueRoomEntryTO leagueRoomEntryTO = entries[i];
      if (leagueRoomEntryTO.PlayerInfo == null && !string.IsNullOrEmpty(leagueRoomEntryTO.Clide) && !playerInfoCache.ContainsKey(leagueRoomEntryTO.Clide))
      {
        clides.Add(leagueRoomEntryTO.Clide);
      }
    }
  }

  public void ReceiveNewData(IList<LeagueRoomEntryTO> entries)
  {
    // Reloads Entries from the cache, or from bots, and then harvests their player info for clides
    // not already in playerInfoCache. The server list then replaces Entries entirely.
    LoadCache();
    if (Entries != null)
    {
      foreach (LeagueRoomEntryModel item in Entries)
      {
        if (!playerInfoCache.ContainsKey(item.Clide))
        {
          playerInfoCache[item.Clide] = item.PlayerInfo;
        }
      }
    }
    Entries = new List<LeagueRoomEntryModel>();
    List<string> missingClides = new List<string>();
    // This is null when there is no App or profile. The player's own row is never sanitised, which
    // matches the Name getter showing the local player their raw name.
    string myClide = App.Instance && App.Instance.Profile != null ? App.Instance.Profile.ServerClide : null;
    NameSanitizer nameSanitizer = new NameSanitizer(GameConfigHandler.Instance.Data.NameConfig);
    foreach (LeagueRoomEntryTO entry in entries)
    {
      // A name is sanitised only when info exists and no sanitised name is stored yet. It is
      // stored only when it differs, so an unchanged name leaves SanitisedName empty and Name
      // shows the raw name.
      if (!string.Equals(entry.Clide, myClide, System.StringComparison.Ordinal) && entry.PlayerInfo != null && string.IsNullOrEmpty(entry.PlayerInfo.SanitisedName))
      {
        string sanitizedName = nameSanitizer.Sanitize(entry.PlayerInfo.Name);
        if (sanitizedName != entry.PlayerInfo.Name)
        {
          entry.PlayerInfo.SanitisedName = sanitizedName;
        }
      }
      // The lookup happens only when info is null. It writes straight into entry.PlayerInfo, and a
      // miss leaves it null.
      if (entry.PlayerInfo == null && !playerInfoCache.TryGetValue(entry.Clide, out entry.PlayerInfo))
      {
        missingClides.Add(entry.Clide);
      }
      LeagueRoomEntryModel leagueRoomEntryModel = new LeagueRoomEntryModel(entry);
      Entries.Add(leagueRoomEntryModel);
    }
    if (missingClides.Count > 0)
    {
      // Rows without info are still kept; their Name falls back to the clide.
      Logger.WarnCh("Leagues", "Missing player info for league ", missingClides);
    }
    FinalizeDataAndNotify();
  }

  /// <summary>
  /// The cache is read only when nothing is in memory. Otherwise the current rows are finalized
  /// again, which reinserts the local player with current stats.
  /// </summary>
  public void StartRefresh()
  {
    if (Entries == null || Entries.Count == 0)
    {
      LoadCache();
    }
    FinalizeDataAndNotify();
  }

  /// <summary>
  /// Always starts from a new empty list. No filename, a missing file, an empty file or a parse
  /// error each give bots when AllowBots is set, and an empty list otherwise. Cached rows without
  /// PlayerInfo are dropped.
  /// </summary>
  private void LoadCache()
  {
    Entries = new List<LeagueRoomEntryModel>();
    if (!UseDiskCache)
    {
      if (settings.AllowBots)
      {
        LeaderboardHelpers.GenerateBotsForOfflineLeaderboard(Entries);
      }
      return;
    }
    string cacheFilename = GetCacheFilename();
    if (!File.Exists(cacheFilename))
    {
      if (settings.AllowBots)
      {
        LeaderboardHelpers.GenerateBotsForOfflineLeaderboard(Entries);
      }
      if (settings is HolidayLeaderboardSettings)
      {
        Logger.InfoCh("Holiday", "No leaderboard cache,", settings.AllowBots ? "using bots" : "no bots", cacheFilename);
      }
      return;
    }
    string json = File.ReadAllText(cacheFilename);
    if (string.IsNullOrEmpty(json))
    {
      if (settings.AllowBots)
      {
        LeaderboardHelpers.GenerateBotsForOfflineLeaderboard(Entries);
      }
      if (settings is HolidayLeaderboardSettings)
      {
        Logger.InfoCh("Holiday", "Empty leaderboard cache,", settings.AllowBots ? "using bots" : "no bots", cacheFilename);
      }
      return;
    }
    try
    {
      LeagueRoomEntryModel[] cachedEntries = JsonReader.Deserialize<LeagueRoomEntryModel[]>(json);
      if (settings is HolidayLeaderboardSettings)
      {
        Logger.InfoCh("Holiday", "Loaded", cachedEntries.Length, "entries from leaderboard cache", cacheFilename);
      }
      NameSanitizer nameSanitizer = new NameSanitizer(GameConfigHandler.Instance.Data.NameConfig);
      foreach (LeagueRoomEntryModel leagueRoomEntryModel in cachedEntries)
      {
        if (leagueRoomEntryModel.PlayerInfo != null)
        {
          // When the stored info has no name, this falls back to the entry's Name getter.
          string name = (string.IsNullOrEmpty(leagueRoomEntryModel.PlayerInfo.Name) ? leagueRoomEntryModel.Name : leagueRoomEntryModel.PlayerInfo.Name);
          string sanitizedName = nameSanitizer.Sanitize(name);
          if (sanitizedName != name)
          {
            leagueRoomEntryModel.PlayerInfo.SanitisedName = sanitizedName;
          }
          Entries.Add(leagueRoomEntryModel);
        }
      }
    }
    catch (System.Exception exception)
    {
      // Rows added before the failure stay in Entries, and any bots are appended after them.
      Logger.Error(Logger.Start().Write("Error parsing league room cache '").Write(json).Write("'"), 46, exception, "Leagues");
      if (settings.AllowBots)
      {
        LeaderboardHelpers.GenerateBotsForOfflineLeaderboard(Entries);
      }
    }
  }

  /// <summary>
  /// Ranks follow list position, so rows with tied scores still get distinct ranks, in clide order
  /// from the sort.
  /// </summary>
  private static void FixRanks(List<LeagueRoomEntryModel> entries)
  {
    for (int i = 0; i < entries.Count; i++)
    {
      entries[i].Rank = i + 1;
    }
  }

  private void SaveCache()
  {
    // An empty board is never written, so an earlier cache survives an empty refresh; a board
    // without a cache filename has no cache to write.
    if (Entries == null || Entries.Count == 0 || !UseDiskCache)
    {
      return;
    }
    string contents = JsonWriter.Serialize(Entries);
    string cacheFilename = GetCacheFilename();
    Logger.InfoCh(settings.LogCh, "Saving", Entries.Count, "entries to leaderboard cache", cacheFilename);
    File.WriteAllText(cacheFilename, contents);
  }

  private string GetCacheFilename()
  {
    // The file lives under Unity's persistent data path. The result is null when no filename is
    // configured.
    return UseDiskCache ? Path.Combine(UnityEngine.Application.persistentDataPath, LeagueCacheFilename) : null;
  }

  public bool UseDiskCache
  {
    get { return !string.IsNullOrEmpty(settings.LeagueCacheFilename); }
  }

  /// <summary>
  /// Null deletes the pref. Otherwise the map is filtered against Entries before saving, so Entries
  /// must be loaded first.
  /// </summary>
  public void SetSeenLeagueScores(Dictionary<string, long> seenLeagueScores)
  {
    if (seenLeagueScores == null)
    {
      PlayerPrefs.DeleteKey(SeenLeaguePlayerScoresPref);
    }
    else
    {
      seenLeagueScores = FilterSeenLeagueScores(seenLeagueScores);
      PlayerPrefs.SetString(SeenLeaguePlayerScoresPref, JsonWriter.Serialize(seenLeagueScores));
    }
  }

  /// <summary>
  /// Keeps only clides that have a row in Entries. For example, {a:5, b:7} with rows a and c gives
  /// {a:5}.
  /// </summary>
  private Dictionary<string, long> FilterSeenLeagueScores(Dictionary<string, long> seenRankPositions)
  {
    return seenRankPositions.Where((KeyValuePair<string, long> v) => Entries.Exists((LeagueRoomEntryModel e) => e.Clide == v.Key)).ToDictionary((KeyValuePair<string, long> v) => v.Key, (KeyValuePair<string, long> v) => v.Value);
  }

  /// <summary>
  /// Returns an empty map, never null, when the pref is missing, empty or deserialises to null.
  /// </summary>
  public Dictionary<string, long> GetSeenLeagueScores()
  {
    Dictionary<string, long> dictionary = null;
    string serialized = PlayerPrefs.GetString(SeenLeaguePlayerScoresPref);
    if (!string.IsNullOrEmpty(serialized))
    {
      dictionary = JsonReader.Deserialize<Dictionary<string, long>>(serialized);
      if (dictionary != null)
      {
        dictionary = FilterSeenLeagueScores(dictionary);
      }
    }
    return dictionary ?? new Dictionary<string, long>();
  }

  /// <summary>
  /// Setting Entries to null makes the next StartRefresh reload from disk. With the file deleted,
  /// that yields bots or an empty board.
  /// </summary>
  public void ClearCache()
  {
    Entries = null;
    string cacheFilename = GetCacheFilename();
    if (!string.IsNullOrEmpty(cacheFilename) && File.Exists(cacheFilename))
    {
      if (settings is HolidayLeaderboardSettings)
      {
        Logger.InfoCh("Holiday", "Clearing leaderboard cache", cacheFilename);
      }
      File.Delete(cacheFilename);
    }
  }
}
