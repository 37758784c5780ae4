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
using com.torvinex.pangolin.ui.holiday;
using Newtonsoft.Json.Linq;
using PangolinServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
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

		/// <summary>
		/// The profile's clock, set by the test.
		/// </summary>
		class TestClock : IDateTimeProvider
		{
			public DateTime Now;

			public DateTime GetUtcNow()
			{
				return Now;
			}
		}

		[Fact]
		public void Holiday_RegistersThroughItsMenu_RacesOnItsBoard_EndsAndClaimsTheTierRewardOnce()
		{
			var clock = new TestClock { Now = DateTime.UtcNow };
			IDateTimeProvider oldClock = PlayerProfile.TimeProvider;
			PlayerProfile.TimeProvider = clock;
			try
			{
				int port = FreePort();
				using (var server = new GameServer(port) { Log = line => { } })
				{
					server.Start();
					WithGame(port, () =>
					{
						// The menu as ShopTests reaches it: named, and the video offer that holds the dialog queue declined.
						RunUntilServer(() => App.Instance.Network.HaveDoneInitialSync && UnityEngine.Object.FindObjectOfType<NameChangeDialog>() != null, 900);
						NameChangeDialog nameDialog = UnityEngine.Object.FindObjectOfType<NameChangeDialog>();
						nameDialog.NameInput.text = "Tester";
						nameDialog.ConfirmButton.ButtonObject.onClick.Invoke();
						RunUntil(() => UnityEngine.Object.FindObjectOfType<VideoPromptDialog>() != null, 300);
						UnityEngine.Object.FindObjectOfType<VideoPromptDialog>().Close();
						RunFrames(1);
						PlayerProfile profile = App.Instance.Profile;
						IPlayerHolidays holidays = profile.Holidays;
						HolidayConfig holiday = GameConfigHandler.Instance.Data.holidays.Single(h => h.id == "holiday_1");
						clock.Now = holiday.GetRegistrationOpen().AddMinutes(1);
						Resource cost = holiday.mechanics.entryCost;

						// Short of the entry cost: nothing is taken and the player is told.
						profile.Resources.Set(cost.type, cost.amount - 1, RewardTerminal.Shop);
						App.Instance.OpenHolidayMenu();
						HolidayMenu menu = UnityEngine.Object.FindObjectOfType<HolidayMenu>();
						Assert.True(menu.RegisterButton.gameObject.activeSelf);
						Assert.False(menu.RaceButton.gameObject.activeSelf);
						menu.RegisterButton.onClick.Invoke();
						RunUntil(() => UnityEngine.Object.FindObjectOfType<ConfirmDialog>() != null, 60);
						Assert.Equal(HolidayState.Registration, holidays.GetHolidayState(holiday, clock.Now));
						Assert.Equal(cost.amount - 1, profile.Resources.Get(cost.type));
						UnityEngine.Object.FindObjectOfType<ConfirmDialog>().Close();

						// With the cost: registered, the cost spent, the register button gone.
						profile.Resources.Set(cost.type, cost.amount, RewardTerminal.Shop);
						menu.RegisterButton.onClick.Invoke();
						Assert.Equal(0, profile.Resources.Get(cost.type));
						Assert.Equal(HolidayState.RegisteredAwaitingStart, holidays.GetHolidayState(holiday, clock.Now));
						Assert.False(menu.RegisterButton.gameObject.activeSelf);

						// The clock reaches the player's start; the menu follows the state change.
						DateTime start = holiday.GetHolidayStartFor(profile.ServerClide);
						clock.Now = start.AddMinutes(1);
						RunUntil(() => menu.RaceButton.gameObject.activeSelf, 10);
						Assert.Equal(HolidayState.Running, holidays.GetHolidayState(holiday, clock.Now));
						// The start asks the server for the group, which ends after the last start of the spread
						// has run the board's duration; rivals on its board: nine far ahead and three just
						// ahead, so the player starts at rank 13 (tier 1).
						RunUntilServer(() => holidays.LeaderboardGroupId != null, 300);
						DateTime end = holiday.GetRegistrationClose() + holiday.timings.startSpread + holiday.timings.leaderboardDuration;
						Assert.Equal("holiday_1-1", holidays.LeaderboardGroupId);
						Assert.Equal(end, holidays.LeaderboardGroupEndTime);
						holidays.LeaderboardModel.ReceiveNewData(Enumerable.Range(0, 12).Select(i => new LeagueRoomEntryTO
						{
							Clide = "rival-" + i, Score = i < 9 ? 1000000000 : i - 8,
							PlayerInfo = new LeagueRoomPlayerInfoTO { Clide = "rival-" + i, Name = "Rival " + i }
						}).ToList());
						// The menu's holiday board tints each row by its reward tier.
						Func<string, HolidayTierTinter> tinterOf = clide => menu.GetComponentsInChildren<LeaderboardElement>().FirstOrDefault(e => e.RankNumber > 0 && e.Clide == clide)?.GetComponentInChildren<HolidayTierTinter>();
						RunUntil(() => tinterOf("rival-0") != null && tinterOf(profile.GetServerOrLocalClide()) != null, 300);
						HolidayTierTinter top = tinterOf("rival-0"), mine = tinterOf(profile.GetServerOrLocalClide());
						Assert.Equal(top.TierColours[0], top.Targets[0].color);
						Assert.Equal(mine.TierColours[1], mine.Targets[0].color);

						// The race on the holiday board crosses into tier 0 (ranks 1-10): the overlay shows.
						UnityEngine.Random.InitState(1);
						menu.RaceButton.onClick.Invoke();
						RunUntil(() => UnityEngine.Object.FindObjectOfType<StartingHUD>() != null && App.Instance.GameRunner != null && App.Instance.GameRunner.GameSession != null && App.Instance.GameRunner.GameSession.State == GameSessionModel.GameState.Starting && !App.Instance.RootUI.Transitions.Transitioning, 300);
						GameSessionModel session = App.Instance.GameRunner.GameSession;
						Assert.Same(holiday, session.Settings.HolidayConfig);
						// The race HUD layer holds the overlay, hidden until its moment.
						TierThresholdCrossedOverlay overlay = UnityEngine.Object.FindObjectOfType<StartingHUD>().transform.parent.GetComponentsInChildren<TierThresholdCrossedOverlay>(true).Single();
						UnityEngine.Object.FindObjectOfType<StartingHUD>().OnPointerDown(new PointerEventData());
						Input.SetPointer(true, new Vector3(0.5f * Screen.width, 0f, 0f));
						Assert.False(overlay.gameObject.activeSelf);
						RunUntil(() => overlay.gameObject.activeSelf, 600);
						Assert.Equal(0, overlay.TierIndex);
						// The crossing marks the board dirty: its updater moves the player up to rank 10.
						RunFrames(2);
						Assert.Equal(9, holidays.LeaderboardPosition);
						Assert.Equal(GameSessionModel.GameState.Playing, session.State);

						// In the holiday's last minute the race counts down to its end.
						clock.Now = end.AddSeconds(-30);
						RunUntil(() => UnityEngine.Object.FindObjectOfType<HolidayTimer>() != null, 10);
						RunFrames(1);
						Assert.Equal("30", UnityEngine.Object.FindObjectsOfType<Text>().Single(t => t.name == "CountdownText").text);

						// The group's end passes mid-race: the stage ends on the holiday-over screen.
						clock.Now = end.AddSeconds(1);
						RunUntil(() => UnityEngine.Object.FindObjectOfType<HolidayOverHUD>() != null, 10);
						Assert.Equal(GameSessionModel.GameState.StageComplete, session.State);
						Input.SetPointer(false, Vector3.zero);
						RunUntil(() => session.State == GameSessionModel.GameState.Finished && UnityEngine.Object.FindObjectOfType<FinishedHUD>() != null, 60 * 20);
						var finished = UnityEngine.Object.FindObjectOfType<FinishedHUD>();
						RunUntil(() => finished.ScoreResults.IsComplete, 60 * 10);
						finished.transform.Find("ScoreResults/ResultsButton").GetComponent<Button>().onClick.Invoke();
						RunUntil(() => UnityEngine.Object.FindObjectOfType<HolidayMenu>() != null && App.Instance.GameRunner == null, 600);
						Assert.False(holidays.HaveHolidayToClaim(clock.Now));

						// Past the board's stabilization the holiday menu claims the tier reward instead, once.
						clock.Now = end + holiday.timings.leaderboardStabilization;
						int claims = 0;
						HolidayRewardsClaimed claimed = default(HolidayRewardsClaimed);
						App.Instance.Bus.AddListener<HolidayRewardsClaimed>(e => { claims++; claimed = e; });
						int currencyBefore = profile.Resources.Get(ResourceType._holidayCurrency);
						int gemsBefore = profile.Resources.Get(ResourceType._gemstones);
						App.Instance.OpenHolidayMenu();
						App.Instance.Holidays.TryEnqueueClaimRewardTask();
						RunUntil(() => claims > 0, 60);
						RunFrames(5);
						App.Instance.OpenHolidayMenu();
						RunFrames(5);
						Assert.Equal(1, claims);
						Assert.Same(holiday.mechanics.rewardTiers[0], claimed.rewardTier);
						Assert.True(profile.Resources.Get(ResourceType._holidayCurrency) > currencyBefore);
						// The tier's chest gives its contents.
						Assert.Equal(gemsBefore + 500, profile.Resources.Get(ResourceType._gemstones));
					});
				}
			}
			finally
			{
				Input.SetPointer(false, Vector3.zero);
				PlayerProfile.TimeProvider = oldClock;
			}
		}
	}
}
