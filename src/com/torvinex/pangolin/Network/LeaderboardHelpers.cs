/*
 * Static leaderboard helpers: a debug dump of server entries, bot generation and sorting. One
 * generic generator builds bots as either entry models or transfer objects through a converter.
 * Bots take names and pictures from shuffled default templates, cycling through them when there
 * are fewer templates than bots, and get a random car level and a random body or paint. Sorting
 * orders by score descending, then by clide in ordinal order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.torvinex.pangolin;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;
using com.torvinex.pangolin.util;
using TorviNex;
using UnityEngine;
namespace com.torvinex.pangolin.Network
{
  public static class LeaderboardHelpers
  {
    /// <summary>
    /// Calls are removed unless NETWORK_SPAM is defined. Null entries are reported rather than
    /// skipped.
    /// </summary>
    [Conditional("NETWORK_SPAM")]
    internal static void DebugPrintLeagueRoom(IList<LeagueRoomEntryTO> entries)
    {
      CharArray charArray = Logger.Start();
      if (entries == null)
      {
        charArray.Write("entries == null");
      }
      else
      {

        charArray.Write("League Room Info\n");
        for (int i = 0; i < entries.Count; i++)
        {
          LeagueRoomEntryTO leagueRoomEntryTO = entries[i];
          charArray.Write("Entry ").Write(i + 1);
          if (leagueRoomEntryTO == null)
          {
            charArray.Write(" - NULL!\n");
          }
          else
          {
            charArray.Write(" ");
            charArray.Write(leagueRoomEntryTO.Clide);
            charArray.Write(" - name=");
            if (leagueRoomEntryTO.PlayerInfo == null)
            {
              charArray.Write("NO PLAYER INFO");
            }
            else
            {
              charArray.Write(leagueRoomEntryTO.PlayerInfo.Name);
            }
            charArray.Write(" - score=").Write((float)leagueRoomEntryTO.Score, 2, 0).Write("\n");
          }
        }
      }
      Logger.Info(charArray, "Leagues");
    }

    /// <summary>
    /// Makes 14 bots from tier 1's boss score downward. With a boss score of 15000, the step is
    /// 1000, and scores run 15000, 14000 and so on down to 2000.
    /// </summary>
    public static void GenerateBotsForOfflineLeaderboard(List<LeagueRoomEntryModel> leagueRoomEntryModels)
    {
      LeagueRoomTemplate leagueRoom = GameConfigHandler.Instance.GetLeagueRoom(1);
      int numBots = 14;
      long bossScoreToBeat = leagueRoom.BossScoreToBeat;
      long scoreStep = bossScoreToBeat / (numBots + 1);
      long bottomScore = scoreStep;
      GenerateLeaderboardBots(numBots, bossScoreToBeat, bottomScore, leagueRoomEntryModels, (string clide, long score, LeagueRoomPlayerInfoTO playerInfo) => new LeagueRoomEntryModel(clide, score, playerInfo));
    }

    /// <summary>
    /// The arguments arrive as bottom then top and are passed on as top then bottom, matching the
    /// generic method's order.
    /// </summary>
    public static void GenerateBotsForLeaderboard(int numEntries, long bottomScore, long topScore, List<LeagueRoomEntryTO> entries)
    {
      GenerateLeaderboardBots(numEntries, topScore, bottomScore, entries, (string clide, long score, LeagueRoomPlayerInfoTO playerInfo) => new LeagueRoomEntryTO
      {
        Clide = clide,
        Score = score,
        PlayerInfo = playerInfo
      });
    }

    private static void GenerateLeaderboardBots<T>(int numEntries, long topScore, long bottomScore, List<T> output, Func<string, long, LeagueRoomPlayerInfoTO, T> converter)
    {
      List<BotTemplate> shuffledBotTemplates = GetShuffledBotTemplates();
      for (int i = 0; i < numEntries; i++)
      {
        // The modulo cycles through the templates. The template is null when there are none, and
        // then the defaults below are used.
        BotTemplate botTemplate = shuffledBotTemplates.Count > 0 ? shuffledBotTemplates[i % shuffledBotTemplates.Count] : null;
        LeagueRoomPlayerInfoTO playerInfo = new LeagueRoomPlayerInfoTO();
        // Clides run bot0, bot1 and so on, so generating into the same list twice repeats them.
        string clide = "bot" + i;
        playerInfo.Name = ((botTemplate != null && !string.IsNullOrEmpty(botTemplate.name)) ? botTemplate.name : Lang.Tran("bot-name-template", "number", (i + 1).ToString(), "Rival [number]"));
        playerInfo.ProfileImage = (((botTemplate != null && !string.IsNullOrEmpty(botTemplate.picture)) ? botTemplate.picture : "ProfileImages/missing") ?? "");
        playerInfo.Level = 1;
        // The product of two uniform values is usually small, so the level is 1, 2 or 3, skewed
        // toward 1.
        playerInfo.CarLevel = (uint)Mathf.RoundToInt(UnityEngine.Random.Range(0f, 1f) * UnityEngine.Random.Range(0f, 1f) * 1.7f + 1f);
        // The integer Range excludes 3, so a body config is chosen one time in three.
        bool useBodyConfig = UnityEngine.Random.Range(0, 3) == 0;
        if (useBodyConfig)
        {
          VehicleBodyConfig bodyConfig = GameConfigHandler.Instance.Data.VehicleBodyConfigs.GetRandomElement();
          playerInfo.BodyId = bodyConfig.id;
        }
        else
        {
          SkinConfig skinConfig = GameConfigHandler.Instance.Data.SkinConfigs.GetRandomElement();
          LiverySlot liverySlot = VehicleSpriteUtil.GetValidLiveries(skinConfig).GetRandomElement();
          VehicleTemplate vehicleTemplate = GameConfigHandler.Instance.GetPlayerVehicleTemplateByVehicleLevel((int)playerInfo.CarLevel);
          // Paint is set only for a non-left livery slot that the vehicle for this car level
          // supports; otherwise the bot has no paint.
          if (liverySlot != LiverySlot.LEFT_SIDE && VehicleSpriteUtil.HasLivery(vehicleTemplate, liverySlot))
          {
            playerInfo.LiverySlot = liverySlot;
            playerInfo.PaintId = skinConfig.id;
          }
        }
        // Multiplication comes before integer division. With top 15000, bottom 1000 and 14
        // entries, i = 13 gives 15000 - 13 * 14000 / 14 = 2000, so the bottom score itself is
        // never reached.
        long score = topScore - i * (topScore - bottomScore) / numEntries;
        output.Add(converter(clide, score, playerInfo));
      }
    }

    /// <summary>
    /// Copies the config array into a new list before shuffling, so the config array keeps its
    /// order. The list is empty when there are no default bots.
    /// </summary>
    private static List<BotTemplate> GetShuffledBotTemplates()
    {
      List<BotTemplate> list = new List<BotTemplate>();
      BotTemplate[] defaultBots = GameConfigHandler.Instance.GlobalConfig.DefaultBots;
      if (defaultBots != null && defaultBots.Length > 0)
      {
        list.AddRange(defaultBots);
      }
      ListExtentions.Shuffle(list);
      return list;
    }

    /// <summary>
    /// Comparing b to a gives a descending score order, and ordinal clide order settles ties, so
    /// the result is deterministic even though List.Sort is not stable. For example, (x,100),
    /// (a,100), (b,200) sorts to b, a, x.
    /// </summary>
    public static void SortLeaderboard<T>(List<T> leaderboard, Func<T, string> getClide, Func<T, long> getScore)
    {
      leaderboard.Sort(delegate (T a, T b)
      {
        int result = getScore(b).CompareTo(getScore(a));
        if (result == 0)
        {
          result = string.CompareOrdinal(getClide(a), getClide(b));
        }
        return result;
      });
    }

    /// <summary>
    /// Applies the same ordering rule to arrays.
    /// </summary>
    public static void SortLeaderboard<T>(T[] leaderboard, Func<T, string> getClide, Func<T, long> getScore)
    {
      Array.Sort(leaderboard, delegate (T a, T b)
      {
        int result = getScore(b).CompareTo(getScore(a));
        if (result == 0)
        {
          result = string.CompareOrdinal(getClide(a), getClide(b));
        }
        return result;
      });
    }
  }
}
