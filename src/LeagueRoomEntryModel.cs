/*
 * One leaderboard row: a clide, a score, optional player info and a rank that the leaderboard
 * model assigns. The getters supply fallbacks when info is missing: the name falls back to the
 * clide, the portrait to "ProfileImages/missing" and the level to 1. The Preserve attribute keeps
 * the class, including its empty constructor, from Unity code stripping.
 */
using com.torvinex.pangolin.model;
using UnityEngine.Scripting;

[Preserve]
public class LeagueRoomEntryModel
{
  public int Rank;

  public LeagueRoomEntryModel()
  {
  }

  public LeagueRoomEntryModel(LeagueRoomEntryTO roomEntryTO)
    : this(roomEntryTO.Clide, roomEntryTO.Score, roomEntryTO.PlayerInfo)
  {
  }

  public LeagueRoomEntryModel(string clide, long score, LeagueRoomPlayerInfoTO playerInfo)
  {
    Clide = clide;
    Score = score;
    PlayerInfo = playerInfo;
  }

  public string Clide { get; private set; }
  public long Score { get; private set; }
  public LeagueRoomPlayerInfoTO PlayerInfo { get; private set; }

  public string Name
  {
    get
    {
      if (PlayerInfo != null)
      {
        LeagueRoomPlayerInfoTO playerInfo = PlayerInfo;
        // Reading App.Instance.Profile here requires an App with a profile whenever info is
        // present. Other players see the sanitised name when one is stored.
        if (string.IsNullOrEmpty(playerInfo.SanitisedName) || (Clide == App.Instance.Profile.GetServerOrLocalClide()))
        {
          return playerInfo.Name;
        }
        return playerInfo.SanitisedName;
      }
      return Clide;
    }
  }

  public string PortraitSprite
  {
    get
    {
      LeagueRoomPlayerInfoTO playerInfo = PlayerInfo;
      if (playerInfo != null)
      {
        return playerInfo.ProfileImage;
      }
      return "ProfileImages/missing";
    }
  }

  public int Level
  {
    get
    {
      LeagueRoomPlayerInfoTO playerInfo = PlayerInfo;
      if (playerInfo != null)
      {
        return playerInfo.Level;
      }
      return 1;
    }
  }

  public void SetPlayerInfo(LeagueRoomPlayerInfoTO playerInfo)
  {
    PlayerInfo = playerInfo;
  }
}
