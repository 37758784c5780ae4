using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using com.torvinex.pangolin;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.model;
using com.torvinex.pangolin.network;
using com.torvinex.pangolin.Util;
using com.torvinex.pangolin.ui;
using Newtonsoft.Json.Linq;
using PangolinServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.GameBoot;

namespace Game.Tests
{
	public class LeagueTests
	{

		/// <summary>
		/// Boots the game against the `local` environment at the given port, runs the test and cleans up.
		/// </summary>
		static void WithGame(int port, Action test)
		{
			string data = Path.Combine(Path.GetTempPath(), "league-" + Guid.NewGuid().ToString("N"));
			EndPointConfig local = AppConfig.EnvLogins.EnvironmentEndPoints["local"];
			int oldPort = local.port;
			local.port = port;
			try
			{
				GameBoot.Launch(data);
				RunUntilServer(() => App.Instance != null && App.Instance.Network != null && App.Instance.Profile != null && App.Instance.RootUI != null, 900);
				test();
			}
			finally
			{
				local.port = oldPort;
				EngineLoop.Reset();
				Directory.Delete(data, true);
			}
		}

		/// <summary>
		/// Opens the league menu as the promotion flow does, and gives the rows of its league board.
		/// </summary>
		static LeaderboardElement[] OpenLeagueMenuRows(out LeagueViewDialog menu)
		{
			menu = App.Instance.RootUI.AddDialogPrefab(Resources.Load<LeagueViewDialog>("UIPrefabs/LeagueViewMenu"));
			Transform board = menu.transform.Find("LeagueBoard/LeaderboardContent");
			LeaderboardElement[] rows = null;
			RunUntilServer(() => (rows = board.GetComponentsInChildren<LeaderboardElement>().Where(e => e.RankNumber > 0 && e.Clide != null).ToArray()).Length >= 15, 600);
			return rows;
		}

		[Fact]
		public void LeagueMenu_ShowsTheServersRoomWithThePlayersRow_ThenBotsOffline()
		{
			int port = FreePort();
			using (var server = new GameServer(port) { Log = line => { } })
			{
				server.Start();
				WithGame(port, () =>
				{
					NetworkManager network = App.Instance.Network;
					RunUntilServer(() => network.HaveDoneInitialSync && network.LeagueRoom.Entries.Count == GameServer.RoomSize, 900);

					LeagueViewDialog menu;
					LeaderboardElement[] rows = OpenLeagueMenuRows(out menu);
					LeaderboardElement mine = rows.Single(e => e.Clide == App.Instance.Profile.ServerClide);
					Assert.True(mine.IsPlayer());
					Assert.Contains(rows, e => e.Clide.StartsWith("bot-") && !e.IsPlayer());
				});
			}
		}

		[Fact]
		public void LeagueMenu_Offline_ShowsThePlayerAmongBots()
		{
			WithGame(FreePort(), () =>
			{
				NetworkManager network = App.Instance.Network;
				RunUntilServer(() => network.LastConnectionAttemptTime != default(DateTime) && network.State == NetworkManager.NetworkState.Disconnected, 900);

				LeagueViewDialog menu;
				LeaderboardElement[] rows = OpenLeagueMenuRows(out menu);
				Assert.Equal(15, rows.Length);
				Assert.Equal(14, rows.Count(e => e.Clide.StartsWith("bot")));
				Assert.True(rows.Single(e => e.Clide == App.Instance.Profile.GetServerOrLocalClide()).IsPlayer());
			});
		}

		[Fact]
		public void GlobalBoard_PagesRowsInAsItScrolls()
		{
			int port = FreePort();
			using (var server = new GameServer(port) { Log = line => { } })
			{
				for (int i = 0; i < 60; i++)
				{
					JObject profile = new JObject { { "Name", "Rival " + i }, { "Stats", new JArray { new JObject { { "Stat", "HIGH_SCORE" }, { "Amount", 1000 + i } } } } };
					server.AddPlayer(new PlayerRecord { Clide = "rival-" + i, Profile = profile });
				}
				server.Start();
				WithGame(port, () =>
				{
					NetworkManager network = App.Instance.Network;
					RunUntilServer(() => network.HaveDoneInitialSync, 900);

					LeagueViewDialog menu = App.Instance.RootUI.AddDialogPrefab(Resources.Load<LeagueViewDialog>("UIPrefabs/LeagueViewMenu"));
					GlobalLeaderboardWidget board = menu.transform.Find("GlobalBoard").GetComponent<GlobalLeaderboardWidget>();
					Transform content = board.transform.Find("GlobalContent");
					Func<LeaderboardElement[]> rows = () => content.GetComponentsInChildren<LeaderboardElement>().Where(e => e.RankNumber > 0).ToArray();
					RunUntilServer(() => rows().Length > 0, 600);
					for (int frame = 0; frame < 200; frame++)
					{
						EngineLoop.RunFrame();
						System.Threading.Thread.Sleep(1);
					}
					LeaderboardElement[] firstPage = rows();
					Assert.Equal(Enumerable.Range(1, firstPage.Length), firstPage.Select(e => e.RankNumber).OrderBy(r => r));
					Assert.Equal("rival-59", firstPage.Single(e => e.RankNumber == 1).Clide);
					Assert.True(firstPage.Length < 60);

					// Drags the list up: the rows below come into reach and are fetched in.
					board.GetComponentInChildren<ScrollRect>().velocity = new Vector2(0, 100);
					content.localPosition += new Vector3(0, 2000, 0);
					RunUntilServer(() => rows().Max(e => e.RankNumber) > firstPage.Length + 10, 600);
					Assert.Contains(rows(), e => e.Clide == "rival-" + (59 - firstPage.Length));
				});
			}
		}

		[Fact]
		public void Holiday_FromTheShippedConfig_RacesOnItsBoard_ThenClaimsTheTierRewardOnce()
		{
			WithGame(FreePort(), () =>
			{
				PlayerProfile profile = App.Instance.Profile;
				IPlayerHolidays holidays = profile.Holidays;
				HolidayConfig holiday = GameConfigHandler.Instance.Data.holidays.Single(h => h.id == "holiday_1");
				Assert.True(holidays.IsValidHoliday(holiday));

				// The profile's clock is the real one, so the holiday's dates are passed in as the time.
				DateTime registrationOpen = holiday.GetRegistrationOpen();
				DateTime start = holiday.GetHolidayStartFor(profile.ServerClide);
				Assert.Equal(HolidayState.Inactive, holidays.GetHolidayState(holiday, holiday.GetShowDate().AddSeconds(-1)));
				Assert.Equal(HolidayState.Visible, holidays.GetHolidayState(holiday, holiday.GetShowDate()));
				Assert.Equal(HolidayState.Registration, holidays.GetHolidayState(holiday, registrationOpen));
				Assert.Equal(HolidayState.RegistrationClosed, holidays.GetHolidayState(holiday, start));
				Assert.Equal(registrationOpen, holidays.GetNextStateChangeTime(holiday, holiday.GetShowDate()));

				// Registered, as a saved profile holds it (no first-commit code registers); the start gives a group.
				UserProfileTO saved = new UserProfileTO();
				holidays.PopulateToTO(saved);
				saved.RegisteredHolidayId = holiday.id;
				holidays.PopulateFromTO(saved);
				Assert.Equal(HolidayState.RegisteredAwaitingStart, holidays.GetHolidayState(holiday, registrationOpen));
				// The group's end is an hour from the real clock, so the race runs on the group's board.
				holidays.ReceivedHolidayStart(holiday, "group-1", DateTime.UtcNow.AddHours(1));
				Assert.False(holidays.HaveHolidayToClaim(profile.Time.GetUtcNow()));

				// A holiday race scores into the holiday board's stat; the board ranks the player by it.
				LeaderboardModel board = holidays.LeaderboardModel;
				long score = RaceForAWhile(profile, new RaceSettings { ScoreStat = board.Settings.ScoreStat, GamesPlayedStat = StatType.RACES_COMPLETED, HolidayConfig = holiday, LeaderboardModel = board });
				Assert.True(score > 0);
				board.StartRefresh();
				LeagueRoomEntryModel mine = board.Entries.Single();
				Assert.Equal(profile.GetServerOrLocalClide(), mine.Clide);
				Assert.Equal(profile.Stats.Get(board.Settings.ScoreStat), mine.Score);
				Assert.True(mine.Score >= score);
				Assert.Equal(0, holidays.LeaderboardPosition);

				// The group's end (moved an hour into the past) and its stabilization have passed.
				holidays.PopulateToTO(saved);
				saved.HolidayLeaderboardGroupEndTime = DateTime.UtcNow.AddHours(-1).ToBinary();
				holidays.PopulateFromTO(saved);
				Assert.True(holidays.HaveHolidayToClaim(profile.Time.GetUtcNow()));

				int claims = 0;
				HolidayRewardsClaimed claimed = default(HolidayRewardsClaimed);
				App.Instance.Bus.AddListener<HolidayRewardsClaimed>(e => { claims++; claimed = e; });
				int currencyBefore = profile.Resources.Get(ResourceType._holidayCurrency);

				// Opening the holiday menu claims the pending reward instead; a second ask before it runs is dropped.
				App.Instance.OpenHolidayMenu();
				App.Instance.Holidays.TryEnqueueClaimRewardTask();
				RunUntilServer(() => claims > 0, 60);
				for (int frame = 0; frame < 5; frame++)
				{
					EngineLoop.RunFrame();
				}
				Assert.Equal(1, claims);
				Assert.Equal(0, claimed.tierIndex);
				Assert.Same(holiday.mechanics.rewardTiers[0], claimed.rewardTier);
				Assert.True(profile.Resources.Get(ResourceType._holidayCurrency) > currencyBefore);
				Assert.False(holidays.HaveHolidayToClaim(profile.Time.GetUtcNow()));
			});
		}

		/// <summary>
		/// Plays a race as tests/Game.Tests/RaceTests.cs ticks one (GameRunner's loop without views),
		/// finger in the middle, and gives its score.
		/// </summary>
		static long RaceForAWhile(PlayerProfile player, RaceSettings settings)
		{
			UnityEngine.Random.InitState(1);
			var rig = new RaceRig();
			var session = rig.CreateRace(player, settings);
			session.SetState(GameSessionModel.GameState.Playing);
			for (int frame = 0; frame < 300 && session.PlayerVehicle.Health.IsAlive; frame++)
			{
				rig.Tick(session, 0.5f);
			}
			return session.ScoreTracking.TotalScore;
		}
	}
}
