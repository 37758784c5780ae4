using System;
using System.Collections;
using com.torvinex.pangolin.commands;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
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
		private LeaderboardModel leaderboardModel;
		private bool disposed;
		private bool leaderboardDirty;

		/// <summary>
		/// How often the holiday board refreshes while the player's holiday runs, in seconds.
		/// </summary>
		private const float LeaderboardRefreshSeconds = 60f;

		public PlayerHolidays(PlayerProfile profile, GameConfigHandler config)
		{
			this.profile = profile;
			this.config = config;
		}

		/// <summary>
		/// The holiday leaderboard, made on first use.
		/// </summary>
		public LeaderboardModel LeaderboardModel
		{
			get { return leaderboardModel ?? (leaderboardModel = new LeaderboardModel(new HolidayLeaderboardSettings(this))); }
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

		/// <summary>
		/// The holiday's state for this player at the time (see HolidayConfigExtensions for its dates).
		/// </summary>
		public HolidayState GetHolidayState(HolidayConfig config, DateTime atTime)
		{
			if (config == null || config.timings == null || atTime < config.GetShowDate() || atTime >= config.GetHolidayHide())
			{
				return HolidayState.Inactive;
			}
			if (atTime < config.GetRegistrationOpen())
			{
				return HolidayState.Visible;
			}
			bool registered = IsRegisteredFor(config);
			DateTime start = config.GetHolidayStartFor(profile.ServerClide);
			if (atTime < start)
			{
				if (registered)
				{
					return HolidayState.RegisteredAwaitingStart;
				}
				return atTime < config.GetRegistrationClose() ? HolidayState.Registration : HolidayState.RegistrationClosed;
			}
			if (!registered)
			{
				return HolidayState.RegistrationClosed;
			}
			DateTime end = GetLeaderboardEnd(config);
			if (atTime < end)
			{
				return HolidayState.Running;
			}
			return atTime < end + config.timings.leaderboardStabilization ? HolidayState.CompleteProcessing : HolidayState.CompleteResults;
		}

		/// <summary>
		/// The end of the player's leaderboard: the group's end once the start gave one, else the
		/// configured run from the player's start.
		/// </summary>
		private DateTime GetLeaderboardEnd(HolidayConfig config)
		{
			if (leaderboardGroupId != null && IsRegisteredFor(config))
			{
				return leaderboardGroupEndTime;
			}
			return config.GetHolidayStartFor(profile.ServerClide) + config.timings.leaderboardDuration;
		}

		/// <summary>
		/// The holiday shown now, or null.
		/// </summary>
		public HolidayConfig GetCurrentHoliday()
		{
			return config.GetHolidayAt(profile.Time.GetUtcNow());
		}

		/// <summary>
		/// The holiday shown now, else the last one already hidden, or null.
		/// </summary>
		public HolidayConfig GetLatestHoliday()
		{
			DateTime now = profile.Time.GetUtcNow();
			return config.GetHolidayAt(now) ?? config.GetNearestHolidayBefore(now);
		}

		public bool IsRegisteredFor(HolidayConfig config)
		{
			return config != null && config.id == registeredHolidayId;
		}

		/// <summary>
		/// Registers the player for the holiday while its registration is open, spending its entry
		/// cost; false (nothing spent) when registration is not open or the player is short.
		/// </summary>
		public bool Register(HolidayConfig holiday)
		{
			Resource cost = holiday.mechanics.entryCost;
			if (GetHolidayState(holiday, profile.Time.GetUtcNow()) != HolidayState.Registration || !profile.Resources.CanAfford(cost))
			{
				return false;
			}
			profile.Resources.Spend(cost, RewardTerminal.Shop);
			registeredHolidayId = holiday.id;
			leaderboardGroupId = null;
			leaderboardGroupEndTime = default(DateTime);
			leaderboardPosition = 0;
			ClearLeaderboardCache();
			profile.MarkDirty();
			return true;
		}

		/// <summary>
		/// Refreshes the holiday board while the player's holiday runs, every so often and as soon as
		/// it is marked dirty. Online, the server first gives the player's leaderboard group (asked
		/// once per group), then the player's entry with its score goes to the server, which answers
		/// the group's entries; offline the board refreshes from what it holds with the player's own
		/// score, and is fetched as soon as the network is there.
		/// </summary>
		public IEnumerator LeaderboardUpdaterTask(NetworkManager net, IDateTimeProvider dateProvider, HolidayConfig holidayConfig)
		{
			while (!disposed && GetHolidayState(holidayConfig, dateProvider.GetUtcNow()) == HolidayState.Running)
			{
				bool online = net.State == NetworkManager.NetworkState.Connected;
				if (online && leaderboardGroupId == null)
				{
					yield return net.RequestEventStart(holidayConfig.id,
						resp => ReceivedHolidayStart(holidayConfig, resp.leaderboardGroupId, DateUtils.UnixMsToDateTime(resp.leaderboardEndTimeMsecs)));
				}
				leaderboardDirty = false;
				if (online && leaderboardGroupId != null)
				{
					LeagueRoomEntryTO entry = GenerateLeaderboardEntry(profile.Stats.Get(LeaderboardModel.Settings.ScoreStat));
					yield return net.RunCommand(new UpdateHolidayLeaderboardCommand(leaderboardGroupId, entry,
						resp => LeaderboardModel.ReceiveNewData(resp.leagueRoom.Entries)), logChannel: "Holiday");
				}
				else
				{
					LeaderboardModel.StartRefresh();
				}
				float waited = 0;
				while (!disposed && !leaderboardDirty && waited < LeaderboardRefreshSeconds && GetHolidayState(holidayConfig, dateProvider.GetUtcNow()) == HolidayState.Running &&
				       (online || net.State != NetworkManager.NetworkState.Connected))
				{
					yield return null;
					waited += UnityEngine.Time.unscaledDeltaTime;
				}
			}
		}

		public void ClearLeaderboardCache()
		{
			LeaderboardModel.ClearCache();
		}

		/// <summary>
		/// Gives the player every reward of the holiday's reward tier.
		/// </summary>
		public void ApplyTierRewards(HolidayConfig holidayConfig, int tierIndex)
		{
			foreach (RewardTemplate reward in holidayConfig.mechanics.rewardTiers[tierIndex].rewards)
			{
				profile.Rewards.ApplyReward(reward, holidayConfig.id, RewardTerminal.NullOrReset);
			}
		}

		/// <summary>
		/// Records that the registered holiday's rewards are claimed, so they are claimed once.
		/// </summary>
		public void MarkRewardsClaimed()
		{
			rewardsClaimedId = registeredHolidayId;
			profile.MarkDirty();
		}

		/// <summary>
		/// Runs the onboarding flow that the holiday shown now names, unless the player has done it.
		/// </summary>
		public void CheckOnboardingFlows(AppTutorial appTutorial)
		{
			HolidayConfig holiday = GetCurrentHoliday();
			if (holiday != null && holiday.onboardingFlow != null)
			{
				appTutorial.StartFirstFlow(new[] { holiday.onboardingFlow }, this.profile);
			}
		}

		/// <summary>
		/// The first of the holiday's dates for this player after fromTime; DateTime.MaxValue when none.
		/// </summary>
		public DateTime GetNextStateChangeTime(HolidayConfig config, DateTime fromTime)
		{
			DateTime end = GetLeaderboardEnd(config);
			DateTime[] dates =
			{
				config.GetShowDate(), config.GetRegistrationOpen(), config.GetRegistrationClose(),
				config.GetHolidayStartFor(profile.ServerClide), end, end + config.timings.leaderboardStabilization,
				config.GetHolidayHide()
			};
			DateTime next = DateTime.MaxValue;
			foreach (DateTime date in dates)
			{
				if (date > fromTime && date < next)
				{
					next = date;
				}
			}
			return next;
		}

		/// <summary>
		/// Fires HolidayStateChange on the profile's bus whenever the latest holiday or its state
		/// for this player changes (at start too), until the profile is disposed.
		/// </summary>
		public IEnumerator EventFirerTask(IDateTimeProvider dateProvider)
		{
			HolidayConfig lastHoliday = null;
			HolidayState lastState = HolidayState.Unknown;
			while (!disposed)
			{
				DateTime now = dateProvider.GetUtcNow();
				HolidayConfig holiday = config.GetHolidayAt(now) ?? config.GetNearestHolidayBefore(now);
				HolidayState state = GetHolidayState(holiday, now);
				if (holiday != lastHoliday || state != lastState)
				{
					profile.EventBus.Fire(new HolidayStateChange { holiday = holiday, oldState = holiday == lastHoliday ? lastState : HolidayState.Unknown, newState = state });
					lastHoliday = holiday;
					lastState = state;
				}
				yield return null;
			}
		}

		/// <summary>
		/// Whether the holiday the player registered for has given its results and they are not
		/// claimed yet.
		/// </summary>
		public bool HaveHolidayToClaim(DateTime now)
		{
			HolidayConfig registered = registeredHolidayId != null ? FindHoliday(registeredHolidayId) : null;
			if (registered == null || rewardsClaimedId == registered.id || leaderboardGroupId == null)
			{
				return false;
			}
			return now >= GetLeaderboardEnd(registered) + registered.timings.leaderboardStabilization;
		}

		/// <summary>
		/// Whether the holiday has all a holiday needs: its timings, looks and rules with reward tiers.
		/// </summary>
		public bool IsValidHoliday(HolidayConfig hol)
		{
			return hol != null && !string.IsNullOrEmpty(hol.id) && hol.timings != null && hol.flavour != null &&
			       hol.mechanics != null && hol.mechanics.rewardTiers != null && hol.mechanics.rewardTiers.Length > 0;
		}

		/// <summary>
		/// A registered player's holiday has started: the group's board replaces any earlier one.
		/// </summary>
		public void ReceivedHolidayStart(HolidayConfig currentHoliday, string leaderboardGroupId, DateTime leaderboardEndTime)
		{
			if (!IsRegisteredFor(currentHoliday))
			{
				return;
			}
			this.leaderboardGroupId = leaderboardGroupId;
			leaderboardGroupEndTime = leaderboardEndTime;
			leaderboardPosition = 0;
			ClearLeaderboardCache();
			profile.MarkDirty();
		}

		/// <summary>
		/// Called by the holiday board with the player's zero-based place on it.
		/// </summary>
		public void SetLeaderboardPosition(int position)
		{
			leaderboardPosition = position;
		}

		/// <summary>
		/// The player's entry on the holiday board with this score.
		/// </summary>
		public LeagueRoomEntryTO GenerateLeaderboardEntry(long finalScore)
		{
			return new LeagueRoomEntryTO { Clide = profile.GetServerOrLocalClide(), Score = finalScore, PlayerInfo = profile.MakeLeagueRoomPlayerInfoTo() };
		}

		/// <summary>
		/// The player's place on the holiday board has moved: the board updater refreshes it next.
		/// </summary>
		public void MarkLeaderboardDirty()
		{
			leaderboardDirty = true;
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

		/// <summary>
		/// Ends the event firer and board updater tasks of this profile.
		/// </summary>
		public void Dispose()
		{
			disposed = true;
		}
	}
}
