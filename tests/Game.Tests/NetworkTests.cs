/*
 * Boots the game against a GameServer on a free local port, or against no server at all, and steps
 * it frame by frame with RunUntilServer. The tests then check the connection state, the request
 * queue, the records the server keeps, the dialogs and the log lines. WithGame points the "local"
 * endpoint at the test's port and launches on a fresh data folder. Afterwards it restores the
 * port, resets the engine loop and deletes the folder. Tests that restart use EngineLoop.Quit and
 * then Launch on the same folder, so saved files carry over between the runs. Feature flags,
 * NetworkConfig intervals and LoginPrefs are shared static settings, so each test that changes one
 * sets it back in a finally block.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using com.torvinex.pangolin.commands;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.network;
using com.torvinex.pangolin.ui.Login;
using com.torvinex.pangolin.Util;
using com.torvinex.rpc;
using com.torvinex.rpc.userservice;
using Newtonsoft.Json.Linq;
using PangolinServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Game.Tests.GameBoot;

namespace Game.Tests
{
	public class NetworkTests
	{

		/// <summary>
		/// Starts the game on the data folder and runs until it has its network and profile.
		/// </summary>
		static void Launch(string data)
		{
			GameBoot.Launch(data);
			// The game counts as up only once App.Instance, its Network and its Profile all exist;
			// the second argument bounds the wait.
			RunUntilServer(() => App.Instance != null && App.Instance.Network != null && App.Instance.Profile != null, 900);
		}

		/// <summary>
		/// Boots the game with the `local` environment at the given port, runs the test with the
		/// data folder and cleans up.
		/// </summary>
		static void WithGame(int port, Action<string> test)
		{
			// The "N" format gives 32 hex digits with no dashes, so each run gets its own save
			// folder and starts as a new player.
			string data = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "network-" + Guid.NewGuid().ToString("N"))).FullName;
			// The endpoint object is changed in place, so every later lookup of "local" in the
			// game sees the test's port until the finally block restores it.
			EndPointConfig local = AppConfig.EnvLogins.EnvironmentEndPoints["local"];
			int oldPort = local.port;
			local.port = port;
			try
			{
				Launch(data);
				test(data);
			}
			finally
			{
				// The port is restored first, so later tests see the configured port even if Reset
				// or the delete throws.
				local.port = oldPort;
				EngineLoop.Reset();
				Directory.Delete(data, true);
			}
		}

		/// <summary>Runs the test with the lines that the game's log prints meanwhile.</summary>
		static void WithLog(Action<List<string>> test)
		{
			var log = new List<string>();
			// The delegate is kept in a local so that exactly this subscription is removed in the
			// finally block, and no later test's lines end up in this list.
			Action<string> record = log.Add;
			Logger.LinePrinted += record;
			try
			{
				test(log);
			}
			finally
			{
				Logger.LinePrinted -= record;
			}
		}

		/// <summary>Runs until the log holds the text, declining the menu's video offer, which holds
		/// the dialogs queued after it.</summary>
		static void RunUntilLogged(List<string> log, string text)
		{
			RunUntilServer(() =>
			{
				// Offers are closed again on each check because a new one can appear at any frame,
				// and while it is open the queued dialogs the test waits for are not shown.
				foreach (VideoPromptDialog offer in UnityEngine.Object.FindObjectsOfType<VideoPromptDialog>())
				{
					offer.Close();
				}
				// This is a substring match, so the text can be just the start of a dialog's
				// message.
				return log.Any(line => line.Contains(text));
			}, 1500);
		}

		/// <summary>Names the new player as the player does and runs until the server holds the profile
		/// that the name's audit sent; gives the player as the server keeps it.</summary>
		static PlayerRecord NameThePlayer(GameServer server)
		{
			// The name dialog appears only after the initial sync, so both conditions are needed
			// before the input can be filled.
			RunUntilServer(() => App.Instance.Network.HaveDoneInitialSync && UnityEngine.Object.FindObjectOfType<NameChangeDialog>() != null, 900);
			// The record is fetched before naming because its Profile stays null until the audit
			// sent by the name's save arrives, which gives the wait below its signal.
			PlayerRecord player = server.FindPlayer(App.Instance.Profile.ServerClide);
			NameChangeDialog nameDialog = UnityEngine.Object.FindObjectOfType<NameChangeDialog>();
			nameDialog.NameInput.text = "Tester";
			nameDialog.ConfirmButton.ButtonObject.onClick.Invoke();
			RunUntilServer(() => player.Profile != null, 300);
			return player;
		}

		[Fact]
		public void ConnectsLogsInAndSyncs_LeagueRoomComesFromTheServer()
		{
			int port = FreePort();
			using (var server = new GameServer(port) { Log = line => { } })
			{
				server.Start();
				WithGame(port, data =>
				{
					NetworkManager network = App.Instance.Network;
					// The room counts as arrived when it holds GameServer.RoomSize entries after
					// the sync, not when the sync alone finishes.
					RunUntilServer(() => network.HaveDoneInitialSync && network.LeagueRoom.Entries.Count == GameServer.RoomSize, 900);

					Assert.Equal(NetworkManager.NetworkState.Connected, network.State);
					PlayerRecord player = server.FindPlayer(App.Instance.Profile.ServerClide);
					Assert.NotNull(player);
					Assert.NotNull(player.TierId);
					// "Rival 1" can only come from the server's room, so this shows the room was
					// not built locally.
					Assert.Contains(network.LeagueRoom.Entries, e => e.Name == "Rival 1");
					Assert.Contains(network.LeagueRoom.Entries, e => e.Clide == player.Clide);

					// A nameless player sends no profile audit; once named, the save sends one.
					Assert.Null(player.Profile);
					NameChangeDialog nameDialog = UnityEngine.Object.FindObjectOfType<NameChangeDialog>();
					nameDialog.NameInput.text = "Tester";
					nameDialog.ConfirmButton.ButtonObject.onClick.Invoke();
					RunUntilServer(() => player.Profile != null, 300);
					Assert.Equal("Tester", (string)player.Profile["Name"]);
					Assert.Equal(App.Instance.Profile.LocalClide, (string)player.Profile["LocalClide"]);
				});
			}
		}

		[Fact]
		public void ARewardTheServerHoldsArrivesAfterTheNextLoginWithItsDialog_Once()
		{
			int port = FreePort();
			// The server's Log delegate fills a thread-safe queue, which the test then scans for
			// RPC names by their suffix.
			var lines = new ConcurrentQueue<string>();
			using (var server = new GameServer(port) { Log = lines.Enqueue })
			{
				server.Start();
				WithGame(port, data =>
				{
					RunUntilServer(() => App.Instance.Network.HaveDoneInitialSync, 900);
					// The player is named, and the menu's video offer, which holds the dialog queue, declined.
					NameChangeDialog nameDialog = UnityEngine.Object.FindObjectOfType<NameChangeDialog>();
					nameDialog.NameInput.text = "Tester";
					nameDialog.ConfirmButton.ButtonObject.onClick.Invoke();
					RunUntilServer(() => UnityEngine.Object.FindObjectOfType<VideoPromptDialog>() != null, 300);
					UnityEngine.Object.FindObjectOfType<VideoPromptDialog>().Close();
					// The reward is added to the server's record after login, so only the next
					// login can deliver it.
					server.FindPlayer(App.Instance.Profile.ServerClide).Rewards.Add(JObject.Parse("{'$type':'CurrencyReward','Id':'gift','currency':'_gemstones','amount':250}"));
					int gems = App.Instance.Profile.Resources.Get(ResourceType._gemstones);

					// The first relaunch should add 250 gems and show one dialog. The second adds
					// 0 and shows none, while the server log still holds a single CONSUME_REWARDS,
					// so the reward is consumed once.
					foreach (int gift in new[] { 250, 0 })
					{
						EngineLoop.Quit();
						Launch(data);
						RunUntilServer(() => App.Instance.Network.HaveDoneInitialSync, 900);
						gems += gift;
						RunUntilServer(() => App.Instance.Profile.Resources.Get(ResourceType._gemstones) == gems && UnityEngine.Object.FindObjectsOfType<CurrencyRewardDialog>().Length == (gift > 0 ? 1 : 0), 300);
						// These extra frames give a duplicate grant or a second dialog time to
						// appear before the asserts.
						RunFrames(60);
						Assert.Equal(gems, App.Instance.Profile.Resources.Get(ResourceType._gemstones));
						Assert.Equal(1, lines.Count(l => l.EndsWith(" game/CONSUME_REWARDS")));
						Assert.Equal(gift > 0 ? 1 : 0, UnityEngine.Object.FindObjectsOfType<CurrencyRewardDialog>().Length);
					}
					Assert.Empty(server.FindPlayer(App.Instance.Profile.ServerClide).Rewards);
				});
			}
		}

		[Fact]
		public void OfflineLeagueRoomIsBuiltFromBots_AndRequestsWaitInTheQueue()
		{
			WithGame(FreePort(), data =>
			{
				NetworkManager network = App.Instance.Network;
				// A set LastConnectionAttemptTime together with the Disconnected state means at
				// least one attempt has already failed, since no server listens on this port.
				RunUntilServer(() => network.LastConnectionAttemptTime != default(DateTime) && network.State == NetworkManager.NetworkState.Disconnected, 900);

				network.LeagueRoom.StartRefresh();
				List<LeagueRoomEntryModel> entries = network.LeagueRoom.Entries;
				// Offline, the room holds 15 entries: 14 bots, whose clides start with "bot", and
				// the player.
				Assert.Equal(15, entries.Count);
				Assert.Equal(14, entries.Count(e => e.Clide.StartsWith("bot")));
				Assert.Contains(entries, e => e.Clide == App.Instance.Profile.GetServerOrLocalClide());

				network.CheckRequestLeagueRoom();
				// While disconnected, the periodic room check queues nothing.
				Assert.Empty(network.NetworkRequests);
				network.EnqueueRequest(new UpdateLeagueRoomRpcCommand(GameConfigHandler.Instance.GetLeagueRoom(1)));
				RunUntilServer(() => true, 10);
				// A request added explicitly stays in NetworkRequests, and none reaches
				// AwaitingResponses because nothing can be sent.
				Assert.Single(network.NetworkRequests);
				Assert.Empty(network.AwaitingResponses);
			});
		}

		[Fact]
		public void OnlineRequired_ServerDownShowsConnecting_QueuedRequestsGoOnceItIsBack()
		{
			int port = FreePort();
			WithGame(port, data =>
			{
				NetworkManager network = App.Instance.Network;
				FeatureFlag online = GameConfigHandler.Instance.Data.GetFeatureFlagDatabaseById("feature-online");
				NetworkConfig networkConfig = GameConfigHandler.Instance.Data.NetworkConfig;
				// The old interval is kept so the finally block can put it back; 200 makes
				// reconnect attempts frequent enough for the waits below.
				long interval = networkConfig.reconnectAttemptInterval;
				online.enabled = true;
				networkConfig.reconnectAttemptInterval = 200;
				try
				{
					RunUntilServer(() => network.LastConnectionAttemptTime != default(DateTime) && network.State == NetworkManager.NetworkState.Disconnected, 900);
					// One more frame lets the connecting cover react to the failed attempt before
					// it is looked up.
					EngineLoop.RunFrame();
					ConnectingTransition cover = UnityEngine.Object.FindObjectOfType<ConnectingTransition>();
					Assert.True(cover != null && cover.gameObject.activeSelf);

					network.NotifyEventMissionStart("event_1", "mission_1");
					RunUntilServer(() => true, 10);
					Assert.Contains(network.NetworkRequests, r => r is StartEventMissionRpcCommand);

					var lines = new ConcurrentQueue<string>();
					// The server starts on the same port only now, so the queued
					// START_EVENT_MISSION can go out only through a reconnect.
					using (var server = new GameServer(port) { Log = lines.Enqueue })
					{
						server.Start();
						RunUntilServer(() => lines.Any(l => l.EndsWith(" game/START_EVENT_MISSION")), 1500);
						Assert.Equal(NetworkManager.NetworkState.Connected, network.State);
						Assert.False(cover.gameObject.activeSelf);
					}
				}
				finally
				{
					online.enabled = false;
					networkConfig.reconnectAttemptInterval = interval;
				}
			});
		}

		[Fact]
		public void ARequestPersistedBeforeAQuitIsSentAfterTheNextStart()
		{
			int port = FreePort();
			WithGame(port, data =>
			{
				var audit = new UpdateProfileAuditCommand();
				audit.SetProfile(App.Instance.Profile.PopulateToTO());
				// EnqueueRequest returns true when the request joins the queue; with no server
				// running it cannot be sent before the quit.
				Assert.True(App.Instance.Network.EnqueueRequest(audit));
				string localClide = App.Instance.Profile.LocalClide;
				EngineLoop.Quit();

				var lines = new ConcurrentQueue<string>();
				using (var server = new GameServer(port) { Log = lines.Enqueue })
				{
					server.Start();
					Launch(data);
					// The server starts before the relaunch, so this audit comes from the
					// persisted queue of the earlier run.
					RunUntilServer(() => lines.Any(l => l.EndsWith(" game/UPDATE_AUDIT")), 1500);
					PlayerRecord player = server.FindPlayer(App.Instance.Profile.ServerClide);
					Assert.Equal(localClide, (string)player.Profile["LocalClide"]);
					// The transaction log empties only after the request is answered, so this wait
					// covers that the persisted copy is removed as well.
					RunUntilServer(() => new NetworkTransactionLog().LoadLog().Count == 0, 300);
				}
			});
		}

		[Fact]
		public void MaintenanceSaved_ClearedOnTheNextLaunchOnceTheServerIsBack()
		{
			int port = FreePort();
			using (var server = new GameServer(port) { Log = line => { }, Maintenance = true })
			{
				server.Start();
				WithLog(log => WithGame(port, data =>
				{
					NameThePlayer(server);
					// Waiting until NeedsSaving is false makes sure the maintenance flag is on
					// disk before the quit.
					RunUntilServer(() => App.Instance.Profile.IsInMaintenanceMode && !App.Instance.ProfileUtil.NeedsSaving, 900);
					EngineLoop.Quit();

					server.Maintenance = false;
					log.Clear();
					Launch(data);
					// Right after launch the flag still comes from the save, even though the
					// server is no longer in maintenance.
					Assert.True(App.Instance.Profile.IsInMaintenanceMode);
					RunUntilLogged(log, "BasicDialog shown: Sorry, the game is currently down for maintenance");
					RunUntilServer(() => !App.Instance.ActiveMaintenanceModeDialog.IsAliveAndOpen(), 300);
					Assert.False(App.Instance.Profile.IsInMaintenanceMode);
					RunUntilServer(() => !App.Instance.ProfileUtil.NeedsSaving, 10);
					// The save file is JSON, so the cleared flag is checked in what was written to
					// disk, not just in memory.
					Assert.False((bool)JObject.Parse(File.ReadAllText(Path.Combine(data, "UserProfile.sav")))["IsInMaintenanceMode"]);
				}));
			}
		}

		[Fact]
		public void AServerStartedWithANewerVersion_AsksForTheUpgrade()
		{
			int port = FreePort();
			// The server reports version 9.0 with ForceUpgrade, so the login should end in the
			// out-of-date dialog.
			using (var server = new GameServer(port) { Log = line => { }, LatestVersion = new Version(9, 0), ForceUpgrade = true })
			{
				server.Start();
				WithLog(log => WithGame(port, data =>
				{
					NameThePlayer(server);
					RunUntilLogged(log, "BasicDialog shown: Your app is out of date");
				}));
			}
		}

		[Fact]
		public void ARaceFinishedWhileTheServerIsDown_ReachesItOnceBack_AndItsBestScoreIsWhatTheRecoveryOfferCompares()
		{
			int port = FreePort();
			// The server is not in a using block because it is disposed and replaced partway
			// through; the finally block disposes whichever instance is current.
			var server = new GameServer(port) { Log = line => { } };
			server.Start();
			WithLog(log => WithGame(port, data =>
			{
				NetworkManager network = App.Instance.Network;
				NetworkConfig networkConfig = GameConfigHandler.Instance.Data.NetworkConfig;
				int sendInterval = networkConfig.ProfileSendNominalInterval;
				long reconnectInterval = networkConfig.reconnectAttemptInterval;
				try
				{
					// A profile audit that goes marks the time: the next one waits out the interval.
					DateTime start = DateTime.UtcNow.AddSeconds(-1);
					NameThePlayer(server);
					Assert.True(network.LastProfileSendTime >= start);
					// Right after the audit from naming, the nominal interval has not passed, so
					// this audit waits in NetworkRequests.
					App.Instance.ProfileUtil.SaveAndSend();
					RunUntilServer(() => true, 10);
					Assert.IsType<UpdateProfileAuditCommand>(Assert.Single(network.NetworkRequests));

					// An interval of 0 lets the waiting audit go at once; the queues are drained
					// before the server goes down.
					networkConfig.ProfileSendNominalInterval = 0;
					networkConfig.reconnectAttemptInterval = 200;
					RunUntilServer(() => network.NetworkRequests.Count == 0 && network.AwaitingResponses.Count == 0, 300);
					server.Dispose();

					PlayerProfile profile = App.Instance.Profile;
					var rig = new RaceRig();
					GameSessionModel race = rig.CreateRace(profile, new com.torvinex.pangolin.RaceSettings { ScoreStat = StatType.HighScore, GamesPlayedStat = StatType.RACES_COMPLETED });
					race.SetState(GameSessionModel.GameState.Playing);
					// The race is ticked 0.5 at a time until it scores, for at most 600 ticks.
					for (int frame = 0; frame < 600 && race.TotalScore == 0; frame++)
					{
						rig.Tick(race, 0.5f);
					}
					race.PlayerVehicle.Health.Kill(new DamageSource(), true);
					rig.Tick(race, 0.5f);
					race.SetState(GameSessionModel.GameState.Finished);
					long best = profile.Stats.Get(StatType.HighScore);
					Assert.True(best > 0);
					// Both stat types must hold the same best, since the server's profile is
					// checked below under the name HIGH_SCORE.
					Assert.Equal(best, profile.Stats.Get(StatType.HIGH_SCORE));

					// The audit sent while the server is down waits for the next login.
					RunUntilServer(() => network.State == NetworkManager.NetworkState.Disconnected, 300);
					// The audit from the finished race was sent but not answered, so it waits in
					// AwaitingResponses for the next login.
					Assert.Contains(network.AwaitingResponses, r => r is UpdateProfileAuditCommand);

					var lines = new ConcurrentQueue<string>();
					server = new GameServer(port) { Log = lines.Enqueue };
					server.Start();
					RunUntilServer(() => lines.Any(l => l.EndsWith(" game/UPDATE_AUDIT")), 1500);
					// The record is looked up through the authentication clide of the current
					// connection.
					PlayerRecord player = server.FindPlayer(network.Comms.Services.Authentication.Clide);
					JObject highScore = player.Profile["Stats"].OfType<JObject>().Single(e => (string)e["Stat"] == "HIGH_SCORE");
					Assert.Equal(best, (long)highScore["Amount"]);

					// A greater best on the server is offered against the best that races set here.
					highScore["Amount"] = best + 1000;
					App.Instance.Restart();
					// The device's best appears in the offer formatted with commas by
					// StringUtils.AddCommasToLong.
					RunUntilLogged(log, "than on this device (" + StringUtils.AddCommasToLong(best) + ")");
				}
				finally
				{
					networkConfig.ProfileSendNominalInterval = sendInterval;
					networkConfig.reconnectAttemptInterval = reconnectInterval;
					server.Dispose();
				}
			}));
		}

		[Fact]
		public void DevLogin_ListsTheEnvironments_LocalReachesTheMenuWithTheServersProfile()
		{
			int port = FreePort();
			using (var server = new GameServer(port) { Log = line => { } })
			{
				server.Start();
				WithGame(port, data =>
				{
					PlayerRecord player = NameThePlayer(server);
					// The name is changed on the server only, so seeing "FromServer" after login
					// shows that the profile came from the server.
					player.Profile["Name"] = "FromServer";
					// The login before the server's profile arrives also asks for an optional upgrade.
					server.LatestVersion = new Version(9, 0);
					var errors = new StringWriter();
					TextWriter stderr = Console.Error;
					try
					{
						App.SetDevLogin(true);
						App.Instance.Restart();
						// Standard error is captured only after the restart, so only output from
						// the dev login and what follows is checked for "Exception".
						Console.SetError(errors);
						RunUntilServer(() => UnityEngine.Object.FindObjectOfType<DevLoginDialog>() != null, 900);
						UnityEngine.UI.Button[] environments = UnityEngine.Object.FindObjectOfType<DevLoginDialog>().GetComponentsInChildren<UnityEngine.UI.Button>();
						// The dialog has one button per configured environment, named by its key
						// and in the same order.
						Assert.Equal(AppConfig.EnvLogins.EnvironmentEndPoints.Keys, environments.Select(b => b.name));

						environments.Single(b => b.name == "local").onClick.Invoke();
						RunUntilServer(() => UnityEngine.Object.FindObjectOfType<MainMenu>() != null && App.Instance.Profile != null, 900);
						Assert.Equal("FromServer", App.Instance.Profile.Name);
						Assert.DoesNotContain("Exception", errors.ToString());
					}
					finally
					{
						Console.SetError(stderr);
						// LoginPrefs.Start is put back to FromMenu so later tests do not start at
						// the dev login.
						LoginPrefs.Start = LoginPrefs.StartMode.FromMenu;
					}
				});
			}
		}

		[Fact]
		public void AccountConflict_ASuspendedAccountOffersMail_ThePickedOneIsLoadedAfterARestart()
		{
			// One day is 24 × 3600 × 1000 = 86,400,000 ms.
			long day = 24L * 3600 * 1000;
			long now = DateUtils.DateTimeToUnixMs(DateTime.UtcNow);
			// A single migration at now gives DateTime.MinValue, so moving is allowed at once.
			Assert.Equal(DateTime.MinValue, PlayerAccountMigrations.GetTimeMigrationAllowed(new[] { now }));
			// With migrations at now, now minus 40 days and now minus 1 day, the allowed time is
			// the now-minus-1-day entry plus MigrationPeriod.
			Assert.Equal(DateUtils.UnixMsToDateTime(now - day) + PlayerAccountMigrations.MigrationPeriod,
				PlayerAccountMigrations.GetTimeMigrationAllowed(new[] { now, now - 40 * day, now - day }));

			int port = FreePort();
			using (var server = new GameServer(port) { Log = line => { } })
			{
				server.Start();
				WithLog(log => WithGame(port, data =>
				{
					FeatureFlag blur = GameConfigHandler.Instance.Data.GetFeatureFlagDatabaseById("feature-backgroundblur");
					blur.enabled = true;
					try
					{
						PlayerRecord player = NameThePlayer(server);
						var other = new PlayerRecord { Clide = "other", Cinta = "othercinta", Profile = (JObject)player.Profile.DeepClone() };
						other.Profile["Name"] = "Other";
						// Two migrations within the last two days make the other account
						// suspended.
						other.Migrations.AddRange(new[] { now - day, now - 2 * day });
						server.AddPlayer(other);
						var conflicts = new[]
						{
							new LoginConflict { loginBy = LoginBy.DEVICE, clide = player.Clide, cinta = player.Cinta },
							new LoginConflict { loginBy = LoginBy.GPGS, clide = other.Clide, cinta = other.Cinta },
						};
						ILoginMigrationHandler handler = App.Instance.Network.Comms.LoginMigrationHandler;

						// An account moved too often is suspended: its dialog offers a mail to support.
						handler.HandleLoginConflicts(conflicts);
						RunUntilLogged(log, "Due to too many account recoveries");
						ButtonSymbol mail = UnityEngine.Object.FindObjectsOfType<ButtonSymbol>().Single(b => b.LabelObject != null && b.LabelObject.text == Lang.Tran("button-email"));
						var console = new StringWriter();
						TextWriter stdout = Console.Out;
						// Standard output is captured because Application.OpenURL shows up there
						// as a printed line.
						Console.SetOut(console);
						mail.ButtonObject.onClick.Invoke();
						Console.SetOut(stdout);
						Assert.Contains("Application.OpenURL mailto:" + MailHelper.SupportAddress, console.ToString());

						// Once it may move again, the player picks it from the accounts, over a blurred screen.
						other.Migrations.Clear();
						handler.HandleLoginConflicts(conflicts);
						RunUntilServer(() => UnityEngine.Object.FindObjectOfType<AccountConflictDialog>() != null, 300);
						AccountConflictDialog dialog = UnityEngine.Object.FindObjectOfType<AccountConflictDialog>();
						// The blurred background is a single RawImage whose texture is half the
						// screen width.
						Assert.Equal(Screen.width / 2, Assert.Single(dialog.GetComponentsInChildren<UnityEngine.UI.RawImage>()).texture.width);
						ButtonSymbol[] accounts = dialog.GetComponentsInChildren<ButtonSymbol>();
						// Account buttons are named by clide, the device account first, and the
						// label reads name then login type.
						Assert.Equal(new[] { player.Clide, "other" }, accounts.Select(a => a.name));
						Assert.Equal("Other (GPGS)", accounts[1].LabelObject.text);
						accounts[1].ButtonObject.onClick.Invoke();

						RunUntilServer(() => App.Instance != null && App.Instance.Profile != null && App.Instance.Profile.Name == "Other" && UnityEngine.Object.FindObjectOfType<MainMenu>() != null, 900);
						Assert.Equal("othercinta", CintaProvider.Cinta);
						// Picking the account records exactly one new migration on the server.
						Assert.Single(other.Migrations);
						Assert.Contains(log, line => line.Contains("track account.migrate.cloud"));
					}
					finally
					{
						blur.enabled = false;
					}
				}));
			}
		}

		[Fact]
		public void SupercedeRulesOfTheQueue()
		{
			WithGame(FreePort(), data =>
			{
				NetworkManager network = App.Instance.Network;
				var tier1 = GameConfigHandler.Instance.GetLeagueRoom(1);
				var tier2 = GameConfigHandler.Instance.GetLeagueRoom(2);
				var profile = App.Instance.Profile.PopulateToTO();

				var audit = new UpdateProfileAuditCommand();
				audit.SetProfile(profile);
				Assert.True(network.EnqueueRequest(audit));
				var room = new UpdateLeagueRoomRpcCommand(tier1);
				Assert.True(network.EnqueueRequest(room));
				Assert.Equal(new IAuditCommand[] { audit, room }, network.NetworkRequests);

				// A later room request is dropped while one waits.
				Assert.False(network.EnqueueRequest(new UpdateLeagueRoomRpcCommand(tier1)));
				// A promotion with the profile replaces the waiting room request and the audit before it;
				// being promoted to the same tier again is dropped.
				var promotion = new UpdateLeagueRoomRpcCommand(tier2, true);
				promotion.SetProfile(profile);
				Assert.True(network.EnqueueRequest(promotion));
				Assert.False(network.EnqueueRequest(new UpdateLeagueRoomRpcCommand(tier2, true)));
				Assert.Equal(new IAuditCommand[] { promotion }, network.NetworkRequests);

				// A room request without the profile stops the scan: the audit before it stays.
				network.ClearQueue();
				Assert.True(network.EnqueueRequest(audit));
				Assert.True(network.EnqueueRequest(room));
				var laterAudit = new UpdateProfileAuditCommand();
				laterAudit.SetProfile(profile);
				Assert.True(network.EnqueueRequest(laterAudit));
				// The promotion is the only room request that takes earlier audits with it; a
				// plain room request leaves both audits in place.
				Assert.Equal(new IAuditCommand[] { audit, room, laterAudit }, network.NetworkRequests);
			});
		}

		[Fact]
		public void PersistedRequestsSurviveARestart()
		{
			WithGame(FreePort(), data =>
			{
				NetworkManager network = App.Instance.Network;
				var promotion = new UpdateLeagueRoomRpcCommand(GameConfigHandler.Instance.GetLeagueRoom(2), true);
				promotion.SetProfile(App.Instance.Profile.PopulateToTO());
				Assert.True(network.EnqueueRequest(promotion));

				// A new NetworkTransactionLog reads the persisted queue from disk, not the
				// manager's memory.
				List<IPersistedNetworkRequest> loaded = new NetworkTransactionLog().LoadLog();
				var reloaded = Assert.IsType<UpdateLeagueRoomRpcCommand>(Assert.Single(loaded));
				// The round trip is compared through ToString, together with the profile flag and
				// the config version.
				Assert.Equal(promotion.ToString(), reloaded.ToString());
				Assert.True(reloaded.DoesSendProfile());
				Assert.Equal(promotion.GameConfigVersion, reloaded.GameConfigVersion);

				// Once cleared it leaves the log.
				network.ClearQueue();
				Assert.Empty(new NetworkTransactionLog().LoadLog());
			});
		}
	}
}
