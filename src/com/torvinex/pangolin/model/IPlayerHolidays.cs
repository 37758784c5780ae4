/*
 * Profile part for holiday events. It works out a holiday's HolidayState and its next state change
 * time for a given moment, tracks registration and a leaderboard group with its end time and
 * position, and applies tier rewards. Two coroutine methods, one updating the leaderboard through
 * a NetworkManager and one firing events, take an IDateTimeProvider so that the current time can
 * be supplied by the caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.network;
using com.torvinex.pangolin.Util;

namespace com.torvinex.pangolin.model
{
	public interface IPlayerHolidays : IProfileComponent
	{
		LeaderboardModel LeaderboardModel { get; }
		string LeaderboardGroupId { get; }
		DateTime LeaderboardGroupEndTime { get; }
		int LeaderboardPosition { get; }

		/// <summary>
		/// Takes the moment explicitly, so callers can ask about any time and not only the present.
		/// </summary>
		HolidayState GetHolidayState(HolidayConfig config, DateTime atTime);
		HolidayConfig GetCurrentHoliday();
		HolidayConfig GetLatestHoliday();
		bool IsRegisteredFor(HolidayConfig config);
		/// <summary>
		/// Registers for the holiday while registration is open, spending its entry cost; false when
		/// not open or the player cannot afford it.
		/// </summary>
		bool Register(HolidayConfig holiday);
		IEnumerator LeaderboardUpdaterTask(NetworkManager net, IDateTimeProvider dateProvider, HolidayConfig holidayConfig);
		void ClearLeaderboardCache();
		void ApplyTierRewards(HolidayConfig holidayConfig, int tierIndex);
		void MarkRewardsClaimed();
		void CheckOnboardingFlows(AppTutorial appTutorial);
		DateTime GetNextStateChangeTime(HolidayConfig config, DateTime fromTime);
		IEnumerator EventFirerTask(IDateTimeProvider dateProvider);
		bool HaveHolidayToClaim(DateTime now);
		bool IsValidHoliday(HolidayConfig hol);
		void ReceivedHolidayStart(HolidayConfig currentHoliday, string leaderboardGroupId, DateTime leaderboardEndTime);
		LeagueRoomEntryTO GenerateLeaderboardEntry(long finalScore);
		void MarkLeaderboardDirty();
		void PostLoadInit();
	}
}
