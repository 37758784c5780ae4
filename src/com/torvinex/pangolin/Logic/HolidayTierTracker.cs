using System.Collections.Generic;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.Util;

namespace com.torvinex.pangolin.Logic
{
	/// <summary>
	/// Follows a holiday race's score against the holiday's reward tiers on the leaderboard.
	/// </summary>
	public class HolidayTierTracker : ITickable
	{
		/// <summary>
		/// Fired when the player's score moves the player into a better reward tier than before; the
		/// holiday board is marked dirty then, as the player's place on it has moved.
		/// </summary>
		public readonly Command<HolidayTierTracker> TierCrossed = new Command<HolidayTierTracker>();

		private ScoreTracker scoreTracker;
		private HolidayConfig holidayConfig;
		private PlayerProfile player;
		private readonly List<long> otherScores = new List<long>();
		private long startScore;

		/// <summary>
		/// The reward tier the player's score reaches now; -1 when in none.
		/// </summary>
		public int CurrentTierIndex { get; private set; }

		/// <summary>
		/// The player's score on the board: the score before the race plus the race's score.
		/// </summary>
		public long PlayerScore
		{
			get { return startScore + scoreTracker.TotalScore; }
		}

		/// <summary>
		/// Takes the other players' scores from the board and the player's own score before the race.
		/// </summary>
		public void Init(ScoreTracker scoreTracker, ILeaderboardModel leaderboard, HolidayConfig holidayConfig, PlayerProfile player)
		{
			this.scoreTracker = scoreTracker;
			this.holidayConfig = holidayConfig;
			this.player = player;
			otherScores.Clear();
			startScore = 0;
			string playerClide = player.GetServerOrLocalClide();
			if (leaderboard != null && leaderboard.Entries != null)
			{
				foreach (LeagueRoomEntryModel entry in leaderboard.Entries)
				{
					if (entry.Clide == playerClide)
					{
						startScore = entry.Score;
					}
					else
					{
						otherScores.Add(entry.Score);
					}
				}
			}
			CurrentTierIndex = holidayConfig.FindTierIndexForRank(GetRank(startScore));
		}

		/// <summary>
		/// One plus the number of others scoring more.
		/// </summary>
		private int GetRank(long score)
		{
			int rank = 1;
			foreach (long other in otherScores)
			{
				if (other > score)
				{
					rank++;
				}
			}
			return rank;
		}

		public void Tick(float deltaTime)
		{
			int tierIndex = holidayConfig.FindTierIndexForRank(GetRank(PlayerScore));
			// Lower tier indices hold the better ranks.
			if (tierIndex >= 0 && (CurrentTierIndex < 0 || tierIndex < CurrentTierIndex))
			{
				CurrentTierIndex = tierIndex;
				player.Holidays.MarkLeaderboardDirty();
				TierCrossed.Fire(this);
			}
		}
	}
}
