using System;
using System.Collections;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.network;
using com.torvinex.pangolin.Util;

namespace com.torvinex.pangolin.model
{
	/// <summary>
	/// Profile part for the seasonal holiday events: state, registration, tier rewards and the
	/// holiday leaderboard.
	/// </summary>
	public class PlayerHolidays : IPlayerHolidays
	{
		private readonly PlayerProfile profile;
		private readonly GameConfigHandler config;

		public PlayerHolidays(PlayerProfile profile, GameConfigHandler config)
		{
			this.profile = profile;
			this.config = config;
		}

		public LeaderboardModel LeaderboardModel
		{
			get { throw new NotImplementedException(); }
		}

		public string LeaderboardGroupId
		{
			get { throw new NotImplementedException(); }
		}

		public DateTime LeaderboardGroupEndTime
		{
			get { throw new NotImplementedException(); }
		}

		public int LeaderboardPosition
		{
			get { throw new NotImplementedException(); }
		}

		public HolidayState GetHolidayState(HolidayConfig config, DateTime atTime)
		{
			throw new NotImplementedException();
		}

		public HolidayConfig GetCurrentHoliday()
		{
			throw new NotImplementedException();
		}

		public HolidayConfig GetLatestHoliday()
		{
			throw new NotImplementedException();
		}

		public bool IsRegisteredFor(HolidayConfig config)
		{
			throw new NotImplementedException();
		}

		public IEnumerator LeaderboardUpdaterTask(NetworkManager net, IDateTimeProvider dateProvider, HolidayConfig holidayConfig)
		{
			throw new NotImplementedException();
		}

		public void ClearLeaderboardCache()
		{
			throw new NotImplementedException();
		}

		public void ApplyTierRewards(HolidayConfig holidayConfig, int tierIndex)
		{
			throw new NotImplementedException();
		}

		public void MarkRewardsClaimed()
		{
			throw new NotImplementedException();
		}

		public void CheckOnboardingFlows(AppTutorial appTutorial)
		{
			throw new NotImplementedException();
		}

		public DateTime GetNextStateChangeTime(HolidayConfig config, DateTime fromTime)
		{
			throw new NotImplementedException();
		}

		public IEnumerator EventFirerTask(IDateTimeProvider dateProvider)
		{
			throw new NotImplementedException();
		}

		public bool HaveHolidayToClaim(DateTime now)
		{
			throw new NotImplementedException();
		}

		public bool IsValidHoliday(HolidayConfig hol)
		{
			throw new NotImplementedException();
		}

		public void ReceivedHolidayStart(HolidayConfig currentHoliday, string leaderboardGroupId, DateTime leaderboardEndTime)
		{
			throw new NotImplementedException();
		}

		public LeagueRoomEntryTO GenerateLeaderboardEntry(long finalScore)
		{
			throw new NotImplementedException();
		}

		public void MarkLeaderboardDirty()
		{
			throw new NotImplementedException();
		}

		public void PostLoadInit()
		{
			throw new NotImplementedException();
		}

		public void PopulateFromTO(UserProfileTO userProfile)
		{
			throw new NotImplementedException();
		}

		public void PopulateToTO(UserProfileTO userProfile)
		{
			throw new NotImplementedException();
		}

		public void Dispose()
		{
			throw new NotImplementedException();
		}
	}
}
