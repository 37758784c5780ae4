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
		private string registeredHolidayId;
		private string leaderboardGroupId;
		private DateTime leaderboardGroupEndTime;
		private int leaderboardPosition;
		private string rewardsClaimedId;

		public PlayerHolidays(PlayerProfile profile, GameConfigHandler config)
		{
			this.profile = profile;
			this.config = config;
		}

		public LeaderboardModel LeaderboardModel
		{
			get { throw new NotImplementedException(); }
		}

		/// <summary>
		/// Null until the holiday's start gives the player a leaderboard group.
		/// </summary>
		public string LeaderboardGroupId
		{
			get { return leaderboardGroupId; }
		}

		public DateTime LeaderboardGroupEndTime
		{
			get { return leaderboardGroupEndTime; }
		}

		public int LeaderboardPosition
		{
			get { return leaderboardPosition; }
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
			return config != null && config.id == registeredHolidayId;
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

		/// <summary>
		/// Runs once every part has loaded. A registration for a holiday the config no longer has
		/// is dropped with its leaderboard group.
		/// </summary>
		public void PostLoadInit()
		{
			if (registeredHolidayId != null && FindHoliday(registeredHolidayId) == null)
			{
				registeredHolidayId = null;
				leaderboardGroupId = null;
				leaderboardGroupEndTime = default(DateTime);
				leaderboardPosition = 0;
			}
		}

		private HolidayConfig FindHoliday(string id)
		{
			foreach (HolidayConfig holiday in config.Data.holidays ?? new HolidayConfig[0])
			{
				if (holiday != null && holiday.id == id)
				{
					return holiday;
				}
			}
			return null;
		}

		public void PopulateFromTO(UserProfileTO userProfile)
		{
			registeredHolidayId = userProfile.RegisteredHolidayId;
			leaderboardGroupId = userProfile.HolidayLeaderboardGroupId;
			leaderboardGroupEndTime = DateTime.FromBinary(userProfile.HolidayLeaderboardGroupEndTime);
			leaderboardPosition = userProfile.HolidayLeaderboardPosition;
			rewardsClaimedId = userProfile.HolidayRewardsClaimedId;
		}

		public void PopulateToTO(UserProfileTO userProfile)
		{
			userProfile.RegisteredHolidayId = registeredHolidayId;
			userProfile.HolidayLeaderboardGroupId = leaderboardGroupId;
			userProfile.HolidayLeaderboardGroupEndTime = leaderboardGroupEndTime.ToBinary();
			userProfile.HolidayLeaderboardPosition = leaderboardPosition;
			userProfile.HolidayRewardsClaimedId = rewardsClaimedId;
		}

		public void Dispose()
		{
		}
	}
}
