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
			RunUntilServer(() => App.Instance != null && App.Instance.Network != null && App.Instance.Profile != null, 900);
		}

		/// <summary>
		/// Boots the game with the `local` environment at the given port, runs the test with the
		/// data folder and cleans up.
		/// </summary>
		static void WithGame(int port, Action<string> test)
		{
			string data = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "network-" + Guid.NewGuid().ToString("N"))).FullName;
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
				local.port = oldPort;
				EngineLoop.Reset();
				Directory.Delete(data, true);
			}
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
					RunUntilServer(() => network.HaveDoneInitialSync && network.LeagueRoom.Entries.Count == GameServer.RoomSize, 900);

					Assert.Equal(NetworkManager.NetworkState.Connected, network.State);
					PlayerRecord player = server.FindPlayer(App.Instance.Profile.ServerClide);
					Assert.NotNull(player);
					Assert.NotNull(player.TierId);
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
					server.FindPlayer(App.Instance.Profile.ServerClide).Rewards.Add(JObject.Parse("{'$type':'CurrencyReward','Id':'gift','currency':'_gemstones','amount':250}"));
					int gems = App.Instance.Profile.Resources.Get(ResourceType._gemstones);

					foreach (int gift in new[] { 250, 0 })
					{
						EngineLoop.Quit();
						Launch(data);
						RunUntilServer(() => App.Instance.Network.HaveDoneInitialSync, 900);
						gems += gift;
						RunUntilServer(() => App.Instance.Profile.Resources.Get(ResourceType._gemstones) == gems && UnityEngine.Object.FindObjectsOfType<CurrencyRewardDialog>().Length == (gift > 0 ? 1 : 0), 300);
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
				RunUntilServer(() => network.LastConnectionAttemptTime != default(DateTime) && network.State == NetworkManager.NetworkState.Disconnected, 900);

				network.LeagueRoom.StartRefresh();
				List<LeagueRoomEntryModel> entries = network.LeagueRoom.Entries;
				Assert.Equal(15, entries.Count);
				Assert.Equal(14, entries.Count(e => e.Clide.StartsWith("bot")));
				Assert.Contains(entries, e => e.Clide == App.Instance.Profile.GetServerOrLocalClide());

				network.CheckRequestLeagueRoom();
				Assert.Empty(network.NetworkRequests);
				network.EnqueueRequest(new UpdateLeagueRoomRpcCommand(GameConfigHandler.Instance.GetLeagueRoom(1)));
				RunUntilServer(() => true, 10);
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
				long interval = networkConfig.reconnectAttemptInterval;
				online.enabled = true;
				networkConfig.reconnectAttemptInterval = 200;
				try
				{
					RunUntilServer(() => network.LastConnectionAttemptTime != default(DateTime) && network.State == NetworkManager.NetworkState.Disconnected, 900);
					EngineLoop.RunFrame();
					ConnectingTransition cover = UnityEngine.Object.FindObjectOfType<ConnectingTransition>();
					Assert.True(cover != null && cover.gameObject.activeSelf);

					network.NotifyEventMissionStart("event_1", "mission_1");
					RunUntilServer(() => true, 10);
					Assert.Contains(network.NetworkRequests, r => r is StartEventMissionRpcCommand);

					var lines = new ConcurrentQueue<string>();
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
				Assert.True(App.Instance.Network.EnqueueRequest(audit));
				string localClide = App.Instance.Profile.LocalClide;
				EngineLoop.Quit();

				var lines = new ConcurrentQueue<string>();
				using (var server = new GameServer(port) { Log = lines.Enqueue })
				{
					server.Start();
					Launch(data);
					RunUntilServer(() => lines.Any(l => l.EndsWith(" game/UPDATE_AUDIT")), 1500);
					PlayerRecord player = server.FindPlayer(App.Instance.Profile.ServerClide);
					Assert.Equal(localClide, (string)player.Profile["LocalClide"]);
					RunUntilServer(() => new NetworkTransactionLog().LoadLog().Count == 0, 300);
				}
			});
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

				List<IPersistedNetworkRequest> loaded = new NetworkTransactionLog().LoadLog();
				var reloaded = Assert.IsType<UpdateLeagueRoomRpcCommand>(Assert.Single(loaded));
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
