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

		/// <summary>
		/// The menu as ShopTests reaches it: named, and the video offer that holds the dialog queue declined.
		/// </summary>
		static PlayerProfile NamedAtTheMenu(string name = "Tester")
		{
			RunUntilServer(() => App.Instance != null && App.Instance.Network != null && App.Instance.Network.HaveDoneInitialSync && UnityEngine.Object.FindObjectOfType<NameChangeDialog>() != null, 900);
			NameChangeDialog nameDialog = UnityEngine.Object.FindObjectOfType<NameChangeDialog>();
			nameDialog.NameInput.text = name;
			nameDialog.ConfirmButton.ButtonObject.onClick.Invoke();
			RunUntil(() => UnityEngine.Object.FindObjectOfType<VideoPromptDialog>() != null, 300);
			UnityEngine.Object.FindObjectOfType<VideoPromptDialog>().Close();
			RunFrames(1);
			return App.Instance.Profile;
		}

		[Fact]
		public void LeagueBoss_KilledAfterEveryRival_ClearsTheStageAndTheServerPromotesToTheNextRoom()
		{
			int port = FreePort();
			using (var server = new GameServer(port) { Log = line => { } })
			{
				server.Start();
				WithGame(port, () =>
				{
					PlayerProfile profile = NamedAtTheMenu();
					Assert.Equal(1, profile.LeagueTier);
					profile.Resources.Add(ResourceType._iGC, 100, false, false, RewardTerminal.Shop);
					UnityEngine.Random.InitState(1);
					LeagueBossOverlay overlay = null;
					GameSessionModel session = HudTests.StartRace(hud => overlay = hud.transform.parent.GetComponentsInChildren<LeagueBossOverlay>(true).Single());

					// Every rival passed, the room's boss comes in the player's lane.
					RunUntil(() => session.BossVehicle != null, 60 * 300, "boss");
					Assert.Equal("BOSS", session.RivalsBeaten.Last().EntryModel.Clide);
					Assert.Empty(session.RivalTracking.Rivals);
					Assert.Same(session.LeagueRoom.BossVehicle, session.BossVehicle.Template);
					Assert.True(session.IsLeaguePromotionBoss);
					Assert.True(overlay.gameObject.activeSelf);

					// Killed with the boss alive, the continue screen shows the boss to beat.
					session.PlayerVehicle.Health.Kill(new DamageSource(), true);
					RunUntil(() => session.State == GameSessionModel.GameState.Continue && UnityEngine.Object.FindObjectOfType<ContinueHUD>() != null, 60 * 3, "continue");
					Transform continueHud = UnityEngine.Object.FindObjectOfType<ContinueHUD>().transform;
					Assert.True(continueHud.Find("BossRoot").gameObject.activeSelf);
					Assert.False(continueHud.Find("RegularRoot").gameObject.activeSelf);

					// The boss fights on until killed, through continues.
					RunUntil(() =>
					{
						if (session.State == GameSessionModel.GameState.Continue && UnityEngine.Object.FindObjectOfType<ContinueHUD>() != null)
						{
							UnityEngine.Object.FindObjectOfType<ContinueHUD>().transform.Find("ButtonSymbol").GetComponent<ButtonSymbol>().ButtonObject.onClick.Invoke();
						}
						return session.State == GameSessionModel.GameState.StageComplete;
					}, 60 * 120, "boss killed");
					Assert.Null(session.BossVehicle);
					Assert.True(UnityEngine.Object.FindObjectOfType<StageClearedHUD>().gameObject.activeInHierarchy);

					// The server answers the next tier's room: the player is promoted.
					RunUntilServer(() => profile.LeagueTier == 2, 600);
					Assert.Contains(App.Instance.Network.LeagueRoom.Entries, e => e.Clide.StartsWith("bot-league_2-"));
					Assert.DoesNotContain(App.Instance.Network.LeagueRoom.Entries, e => e.Clide.StartsWith("bot-league_1-"));

					// Back at the menu the promotion shows, then the new league.
					HudTests.FinishRace(session);
					LeaguePromotionDialog promotion = null;
					RunUntil(() => (promotion = UnityEngine.Object.FindObjectOfType<LeaguePromotionDialog>()) != null, 600, "promotion");
					Assert.Equal(1, promotion.FromTier);
					promotion.Close();
					RunUntil(() => UnityEngine.Object.FindObjectOfType<LeagueViewDialog>() != null, 60, "league menu");
				});
			}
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
		public void MainMenuButtons_OpenTheirScreens_WhoseCloseReturnsToTheMenu_BadgesShowNewOffersAndTheHoliday()
		{
			var clock = new TestClock { Now = DateTime.UtcNow };
			IDateTimeProvider oldClock = PlayerProfile.TimeProvider;
			PlayerProfile.TimeProvider = clock;
			int port = FreePort();
			try
			{
				using (var server = new GameServer(port) { Log = line => { } })
				{
					server.Start();
					WithGame(port, () =>
					{
						PlayerProfile profile = NamedAtTheMenu();
						MainMenu menu = UnityEngine.Object.FindObjectOfType<MainMenu>();
						Func<string, GameObject> part = path => menu.transform.Find(path).gameObject;
						Func<string, BaseDialog> open = button =>
						{
							part(button).GetComponent<Button>().onClick.Invoke();
							RunFrames(1);
							return (BaseDialog)App.Instance.RootUI.Dialogs.CurrentDialog;
						};
						Action<BaseDialog, string> close = (screen, button) =>
						{
							screen.transform.Find(button).GetComponent<Button>().onClick.Invoke();
							RunFrames(1);
							Assert.True(screen == null);
							Assert.Same(menu, App.Instance.RootUI.Dialogs.CurrentDialog);
						};

						// The missions with their progress, and the star rank.
						BaseDialog missions = open("MissionsButton");
						Assert.Equal(Lang.Tran(profile.Missions.CurrentRank.id), missions.GetComponentInChildren<MissionStarPanel>().RankLabel.text);
						Assert.NotEmpty(missions.GetComponentInChildren<MissionDisplayPanel>().GetComponentsInChildren<Text>());
						Assert.All(missions.GetComponentInChildren<MissionDisplayPanel>().GetComponentsInChildren<Text>(), row => Assert.Matches(@"^[\d,]+ / [\d,]+$", row.text));
						close(missions, "CloseButton");

						// The league menu, its global board holding the player.
						var league = Assert.IsType<LeagueViewDialog>(open("LeagueButton"));
						Transform global = league.transform.Find("GlobalBoard/GlobalContent");
						RunUntilServer(() => global.GetComponentsInChildren<LeaderboardElement>().Any(e => e.RankNumber > 0 && e.Clide == profile.ServerClide), 600);
						close(league, "CloseButton");

						close(Assert.IsType<UI.Vault.VaultMenu>(open("VaultButton")), "CloseButton/ButtonObject");

						// The menu's video offer, declined as it came, waits on the menu with its countdown.
						Assert.True(part("VideoNotification").activeSelf);
						Assert.Matches(@"\d", part("VideoNotification/Countdown").GetComponent<Text>().text);
						close(Assert.IsType<VideoPromptDialog>(open("VideoNotification")), "NoButton");

						// The shop's new offers are badged until the shop has been open.
						Assert.True(part("ShopButton/NewOfferBadge").activeSelf);
						ShopMenu shop = Assert.IsType<ShopMenu>(open("ShopButton"));
						Assert.False(part("ShopButton/NewOfferBadge").activeSelf);
						close(shop, "CloseButton");

						// The event button's holiday badge shows while the holiday is on.
						Assert.False(part("EventButton/HolidayActive").activeSelf);
						clock.Now = GameConfigHandler.Instance.Data.holidays[0].GetRegistrationOpen().AddMinutes(1);
						RunFrames(1);
						Assert.True(part("EventButton/HolidayActive").activeSelf);
						HolidayMenu holiday = Assert.IsType<HolidayMenu>(open("EventButton"));
						Assert.True(holiday.RegisterButton.gameObject.activeSelf);
						close(holiday, "CloseButton");
						// Once hidden, the last holiday is still the one its menu shows.
						clock.Now = GameConfigHandler.Instance.Data.holidays[0].GetHolidayHide().AddDays(1);
						HolidayMenu hidden = Assert.IsType<HolidayMenu>(open("EventButton"));
						Assert.Same(GameConfigHandler.Instance.Data.holidays[0], hidden.Holiday);
						Assert.False(hidden.RegisterButton.gameObject.activeSelf);
					});
				}
			}
			finally
			{
				PlayerProfile.TimeProvider = oldClock;
			}
		}

		/// <summary>
		/// Launches a new player on its data folder and names it, on the menu as ShopTests reaches it
		/// (the video offer that holds the dialog queue declined); then, while the holiday's
		/// registration is open, the player with no holiday fuel presses register: the holiday menu
		/// offers the holiday shop's fuel, and buying it registers the player with it.
		/// </summary>
		static HolidayMenu JoinHoliday(string data, string name, TestClock clock)
		{
			GameBoot.Launch(data);
			PlayerProfile profile = NamedAtTheMenu(name);
			HolidayConfig holiday = GameConfigHandler.Instance.Data.holidays.Single(h => h.id == "holiday_1");
			clock.Now = holiday.GetRegistrationOpen().AddMinutes(1);
			Resource cost = holiday.mechanics.entryCost;
			Assert.Equal(0, profile.Resources.Get(cost.type));

			App.Instance.OpenHolidayMenu();
			HolidayMenu menu = UnityEngine.Object.FindObjectOfType<HolidayMenu>();
			Assert.True(menu.RegisterButton.gameObject.activeSelf);
			Assert.False(menu.RaceButton.gameObject.activeSelf);
			menu.RegisterButton.onClick.Invoke();
			RunUntil(() => UnityEngine.Object.FindObjectOfType<InsufficentFundsDialog>() != null, 60);
			Assert.Equal(HolidayState.Registration, profile.Holidays.GetHolidayState(holiday, clock.Now));
			ShopItem offered = UnityEngine.Object.FindObjectsOfType<ShopItem>().Single(item => item.ShopItemTemplate != null);
			Assert.Equal("shop_holiday_fuel", offered.ShopItemTemplate.Id);
			int coins = profile.Resources.Get(offered.ShopItemTemplate.Cost.type);
			offered.transform.Find("BuyButtonWithCost/BuyWithCostButtonObject").GetComponent<Button>().onClick.Invoke();
			RunUntil(() => profile.Holidays.IsRegisteredFor(holiday), 60);
			Assert.Equal(coins - offered.ShopItemTemplate.Cost.amount, profile.Resources.Get(offered.ShopItemTemplate.Cost.type));
			Assert.Equal(3 - cost.amount, profile.Resources.Get(cost.type));
			Assert.Equal(HolidayState.RegisteredAwaitingStart, profile.Holidays.GetHolidayState(holiday, clock.Now));
			Assert.False(menu.RegisterButton.gameObject.activeSelf);
			return menu;
		}

		[Fact]
		public void Holiday_NewPlayersBuyFuelAndRegister_RaceOnTheGroupsBoard_SeeEachOther_ClaimTheTierRewardOnce()
		{
			var clock = new TestClock { Now = DateTime.UtcNow };
			IDateTimeProvider oldClock = PlayerProfile.TimeProvider;
			PlayerProfile.TimeProvider = clock;
			string rivalData = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "holiday-" + Guid.NewGuid().ToString("N"))).FullName;
			string data = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "holiday-" + Guid.NewGuid().ToString("N"))).FullName;
			int port = FreePort();
			EndPointConfig local = AppConfig.EnvLogins.EnvironmentEndPoints["local"];
			int oldPort = local.port;
			local.port = port;
			try
			{
				using (var server = new GameServer(port) { Log = line => { } })
				{
					server.Start();
					// The players' sessions run one after the other; the clock is that of the device in
					// use, set to when its player acts. Every start of the spread has come at started.
					HolidayConfig holiday = JoinHoliday(rivalData, "Rival", clock).Holiday;
					DateTime started = holiday.GetRegistrationClose() + holiday.timings.startSpread + TimeSpan.FromMinutes(1);
					DateTime end = holiday.GetRegistrationClose() + holiday.timings.startSpread + holiday.timings.leaderboardDuration;
					string rival = App.Instance.Profile.ServerClide;
					// The rival back on its device at a time: once connected, the holiday's board is the group's.
					Action<DateTime> rivalBackAt = at =>
					{
						EngineLoop.Quit();
						clock.Now = at;
						GameBoot.Launch(rivalData);
						RunUntilServer(() => App.Instance != null && App.Instance.RootUI != null && App.Instance.Profile != null && App.Instance.Profile.Holidays.LeaderboardModel.Entries != null &&
						                     App.Instance.Profile.Holidays.LeaderboardModel.Entries.Count == GameServer.RoomSize, 900);
					};
					// Back after its start, the rival gets its group from the server, and its entry is on the group's board.
					rivalBackAt(started);
					Assert.NotNull(App.Instance.Profile.Holidays.LeaderboardGroupId);
					EngineLoop.Quit();

					HolidayMenu menu = JoinHoliday(data, "Tester", clock);
					PlayerProfile profile = App.Instance.Profile;
					IPlayerHolidays holidays = profile.Holidays;
					// The clock reaches the player's start; the menu follows the state change.
					clock.Now = started;
					RunUntil(() => menu.RaceButton.gameObject.activeSelf, 10);
					Assert.Equal(HolidayState.Running, holidays.GetHolidayState(holiday, clock.Now));
					// The start asks the server for the group, which ends after the last start of the spread
					// has run the board's duration; the group's board holds the rival and bots, the two
					// players last with no score yet (tier 1).
					RunUntilServer(() => holidays.LeaderboardGroupId != null, 300);
					Assert.Equal("holiday_1-1", holidays.LeaderboardGroupId);
					Assert.Equal(end, holidays.LeaderboardGroupEndTime);
					// The menu's holiday board tints each row by its reward tier.
					Func<string, LeaderboardElement> rowOf = clide => UnityEngine.Object.FindObjectOfType<HolidayMenu>().GetComponentsInChildren<LeaderboardElement>().FirstOrDefault(e => e.RankNumber > 0 && e.Clide == clide);
					Func<string, Color> tintOf = clide => rowOf(clide).GetComponentInChildren<HolidayTierTinter>().Targets[0].color;
					RunUntilServer(() => rowOf(rival) != null && rowOf(profile.ServerClide) != null && rowOf("bot-holiday_1-1-0") != null, 300);
					HolidayTierTinter tinter = rowOf(rival).GetComponentInChildren<HolidayTierTinter>();
					Assert.Equal(tinter.TierColours[0], tintOf("bot-holiday_1-1-0"));
					Assert.Equal(tinter.TierColours[1], tintOf(rival));
					Assert.Equal(tinter.TierColours[1], tintOf(profile.ServerClide));
					Assert.True(holidays.LeaderboardPosition >= 10);

					// The race on the holiday board crosses into tier 0 (ranks 1-10): the overlay shows.
					UnityEngine.Random.InitState(1);
					long deaths = profile.Stats.Get(StatType.GameDeaths);
					menu.RaceButton.onClick.Invoke();
					RunUntil(() => UnityEngine.Object.FindObjectOfType<StartingHUD>() != null && App.Instance.GameRunner != null && App.Instance.GameRunner.GameSession != null && App.Instance.GameRunner.GameSession.State == GameSessionModel.GameState.Starting && !App.Instance.RootUI.Transitions.Transitioning, 300);
					GameSessionModel session = App.Instance.GameRunner.GameSession;
					Assert.Same(holiday, session.Settings.HolidayConfig);
					// The race HUD layer holds the overlay, hidden until its moment.
					TierThresholdCrossedOverlay overlay = UnityEngine.Object.FindObjectOfType<StartingHUD>().transform.parent.GetComponentsInChildren<TierThresholdCrossedOverlay>(true).Single();
					UnityEngine.Object.FindObjectOfType<StartingHUD>().OnPointerDown(new PointerEventData());
					Input.SetPointer(true, new Vector3(0.5f * Screen.width, 0f, 0f));
					Assert.False(overlay.gameObject.activeSelf);
					RunUntil(() => overlay.gameObject.activeSelf, 60 * 60);
					Assert.Equal(0, overlay.TierIndex);
					// The crossing marks the board dirty: its updater sends the score and the server's
					// board puts the player in the first ten.
					RunUntilServer(() => holidays.LeaderboardPosition < 10, 300);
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
					// A stage that ends with the player alive counts no death.
					Assert.Equal(deaths, profile.Stats.Get(StatType.GameDeaths));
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

					// The rival, back while the holiday runs, sees the player above it in tier 0, itself in tier 1.
					rivalBackAt(started.AddMinutes(1));
					App.Instance.OpenHolidayMenu();
					RunUntilServer(() => rowOf(profile.ServerClide) != null && rowOf(profile.ServerClide).RankNumber < 11, 300);
					Assert.True(rowOf(profile.ServerClide).RankNumber < rowOf(rival).RankNumber);
					Assert.Equal(tinter.TierColours[0], tintOf(profile.ServerClide));
					Assert.Equal(tinter.TierColours[1], tintOf(rival));
				}
			}
			finally
			{
				Input.SetPointer(false, Vector3.zero);
				PlayerProfile.TimeProvider = oldClock;
				local.port = oldPort;
				EngineLoop.Reset();
				Directory.Delete(rivalData, true);
				Directory.Delete(data, true);
			}
		}
	}
}
