using System;
using com.torvinex.pangolin.config;

namespace com.torvinex.pangolin.Logic
{
	/// <summary>
	/// Follows a holiday race's score against the holiday's reward tiers on the leaderboard.
	/// </summary>
	public class HolidayTierTracker : ITickable
	{
		public void Init(ScoreTracker scoreTracker, ILeaderboardModel leaderboard, HolidayConfig holidayConfig, PlayerProfile player)
		{
			throw new NotImplementedException();
		}

		public void Tick(float deltaTime)
		{
			throw new NotImplementedException();
		}
	}
}
