using com.torvinex.pangolin.config;
using pangolin;
using System.Collections.Generic;

/// Abstraction of the direct competitors of the local player known as rivals
public class RivalTracker : ITickable
{
    /// <summary>
    /// Fired once per RefreshRivals after the queue is rebuilt and the first rival chosen.
    /// </summary>
    public readonly Command<RivalTracker> PlayerChanged = new Command<RivalTracker>();
    public readonly Command<RivalTracker> RivalChanged = new Command<RivalTracker>();

    public bool RivalsAvailable
    {
        get { return Rivals.Count > 0; }
    }

    public LeagueRoomEntryModel PlayerLeagueEntry { get; private set; } /// Represents locally tracked player in the current leaderboard
    public long PlayerScore { get { return GameSession.TotalScore; } } /// Record of local player score
    public LeagueRoomEntryModel LastRival { get; private set; } /// Rival most recently outranked by the local player
    public LeagueRoomEntryModel CurrentRival { get; private set; } /// Next rival for the local player to outrank
    public long RivalScore { get; private set; } /// Record of rival score
    public Queue<LeagueRoomEntryModel> Rivals { get; private set; } /// Queue of rivals still to outrank

    public GameSessionModel GameSession;
    private ILeaderboardModel _leaderboard;

    public const int RivalsBelow = 2; /// Number of rivals below local player
    public const int RivalsAbove = 4; /// Number of rivals above local player

    /// <summary>
    /// Must run before Tick, which reads GameSession and the queue built here.
    /// </summary>
    public void Init(GameSessionModel gameSession, ILeaderboardModel leaderboard)
    {
        Rivals = new Queue<LeagueRoomEntryModel>();
        GameSession = gameSession;
        _leaderboard = leaderboard;
        RefreshRivals();
    }

    /// <summary>
    /// Rebuilds the queue in ascending score order: sampled rivals below the player, the player's
    /// own entry, then up to amountRivalsAbove entries directly above, then an optional boss.
    /// </summary>
    private void RefreshRivals()
    {
        Rivals.Clear();

        var player = GameSession.Player;
        string playerClide = player.GetServerOrLocalClide();

        // Find the player in the current leaderboard room
        int playerIndex = _leaderboard.Entries.FindIndex(s => s.Clide == playerClide);

        PlayerLeagueEntry = _leaderboard.Entries[playerIndex];
        PlayerLeagueEntry.PlayerInfo.Level = player.Resources.Level;
        PlayerLeagueEntry.PlayerInfo.Name = player.Name;
        PlayerLeagueEntry.PlayerInfo.ProfileImage = player.ProfileImage;

        // Number of rivals above and below the local player:
        int amountRivalsAbove;
        // A setting of -1 means "use the default", which is capped by player level so a level 1
        // player gets at most 1 rival above and 1 below.
        if (GameSession.Settings != null && GameSession.Settings.NumRivalsAbove != -1)
        {
            amountRivalsAbove = GameSession.Settings.NumRivalsAbove;
        }
        else
        {
            amountRivalsAbove = System.Math.Min(RivalsAbove, player.Resources.Level);
        }
        int amountRivalsBelow;
        if (GameSession.Settings != null && GameSession.Settings.NumRivalsBelow != -1)
        {
            amountRivalsBelow = GameSession.Settings.NumRivalsBelow;
        }
        else
        {
            amountRivalsBelow = System.Math.Min(RivalsBelow, player.Resources.Level);
        }

        List<LeagueRoomEntryModel> tempRivals = new List<LeagueRoomEntryModel>();

        int finalRivalListIndex = _leaderboard.Entries.Count - 1; /// Represents the lowest ranked player in the current instance of League
        int rivalsRange = finalRivalListIndex - playerIndex; /// Number of opponents below the player

        // Spacing between the rivals below the player
        float queueDelta = UnityEngine.Mathf.Max(1f, (float)rivalsRange / (amountRivalsBelow + 1));

        int rivalsCounter = 0;
        // Starts half a step above the bottom entry and walks upward; with the example above and
        // the player at index 0, indices 8.33 and 5 truncate to entries 8 and 5. The loop stops
        // before reaching the player's own index.
        for (float queueValue = finalRivalListIndex - queueDelta * 0.5f; queueValue > playerIndex && rivalsCounter < amountRivalsBelow; rivalsCounter++)
        {
            tempRivals.Add(_leaderboard.Entries[(int)queueValue]);
            queueValue -= queueDelta;
        }

        // Add the player to the rivals
        if (PlayerLeagueEntry.Score != 0)
			tempRivals.Add(PlayerLeagueEntry);

        // Add the rest of the rivals above the player
        rivalsCounter = 0;
        // Walks upward from the entry just above the player, so these are enqueued nearest first
        // and rival scores keep rising.
        for (int queueValue = playerIndex - 1; queueValue >= 0 && rivalsCounter < amountRivalsAbove; queueValue--, rivalsCounter++)
        {
            tempRivals.Add(_leaderboard.Entries[queueValue]);
        }

        for (int i = 0; i < tempRivals.Count; i++)
        {
            Rivals.Enqueue(tempRivals[i]);
        }

        LeagueRoomTemplate currentRoomTemplate = GameSession.LeagueRoom;
        // A boss is appended only when the room template exists with an empty Entries array, not
        // when Entries is null.
        if (currentRoomTemplate != null && currentRoomTemplate.Entries != null && currentRoomTemplate.Entries.Length == 0)
        {
            LeagueRoomEntryModel bossEntry = com.torvinex.pangolin.util.LeaderboardUtil.GenerateBossLeagueRoomEntryModel(currentRoomTemplate);
            Rivals.Enqueue(bossEntry);
        }

        // Set the closest rival
        LastRival = null;
        DequeueNextRival();
        PlayerChanged.Fire(this);
    }

    /// <summary>
    /// Passes at most one rival per tick, so several rivals already beaten fall away over
    /// successive ticks. Once none are left, the player's own entry that stands in is never
    /// passed: its score follows the total.
    /// </summary>
    public void Tick(float deltaTime)
    {
        var totalScore = GameSession.ScoreTracking.TotalScore; /// Current player score

        // Check if the player passed the current rival
        if (totalScore >= RivalScore)
        {
            if (!RivalsAvailable && CurrentRival == PlayerLeagueEntry)
            {
                RivalScore = totalScore;
                return;
            }
            LastRival = CurrentRival;
            AwardRivalXP(LastRival);
            DequeueNextRival();
        }
    }

    /// <summary>
    /// A rival passed (not the player's own entry, which stands in once the queue is empty) is
    /// recorded with the XP its level gives; an XP buff's extra goes to the session's XP row.
    /// The XP reaches the race's takings and the profile as a collected pickup does.
    /// </summary>
    private void AwardRivalXP(LeagueRoomEntryModel rival)
    {
        if (rival == null || rival == PlayerLeagueEntry)
        {
            return;
        }

        var player = GameSession.Player;
        int xp = GameSessionModel.GetFinalXP(GameConfigHandler.Instance.BalanceConstants.XPPerRival, player.Resources.Level, rival.Level);
        int total = UnityEngine.Mathf.FloorToInt(xp * GameSession.ActiveVehicle.Buffs.XPModifier);
        GameSession.RivalsBeaten.Add(new GameSessionModel.RivalBeaten() { EntryModel = rival, XP = xp });
        GameSession.XPRival.XP += total - xp;
        GameSession.SessionResources.Add(ResourceType.XP, total, RewardTerminal.RaceEnd);
        player.Resources.Add(ResourceType.XP, total, true, true, RewardTerminal.RaceEnd);
    }


    private void DequeueNextRival()
    {
        if (RivalsAvailable)
        {
            CurrentRival = Rivals.Dequeue();
            RivalScore = CurrentRival.Score; /// A rival is passed once the local total score reaches this rival's score

            RivalChanged.Fire(this);
        }
        else
        {
            // Set the closest rival to be the player
            CurrentRival = PlayerLeagueEntry;
            RivalScore = GameSession.ScoreTracking.TotalScore;
            RivalChanged.Fire(this);
        }
    }
}
