using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using com.torvinex.pangolin.network;
using PangolinServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	public class NetworkTests
	{
		static int FreePort()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		static void RunUntil(Func<bool> done, int maxFrames)
		{
			for (int frame = 0; frame < maxFrames && !done(); frame++)
			{
				EngineLoop.RunFrame();
				Program.AcceptTerms();
				System.Threading.Thread.Sleep(1);
			}
			Assert.True(done(), "not reached in " + maxFrames + " frames");
		}

		/// <summary>
		/// Boots the game with the `local` environment at the given port, runs the test and cleans up.
		/// </summary>
		static void WithGame(int port, Action test)
		{
			string data = Path.Combine(Path.GetTempPath(), "network-" + Guid.NewGuid().ToString("N"));
			EndPointConfig local = AppConfig.EnvLogins.EnvironmentEndPoints["local"];
			int oldPort = local.port;
			local.port = port;
			try
			{
				EngineLoop.Reset();
				Application.persistentDataPath = Directory.CreateDirectory(data).FullName;
				EngineLoop.AddScene("Startup", Program.BuildStartupScene);
				SceneManager.LoadScene("Startup");
				RunUntil(() => App.Instance != null && App.Instance.Network != null && App.Instance.Profile != null, 900);
				test();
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
				WithGame(port, () =>
				{
					NetworkManager network = App.Instance.Network;
					RunUntil(() => network.HaveDoneInitialSync && network.LeagueRoom.Entries.Count == GameServer.RoomSize, 900);

					Assert.Equal(NetworkManager.NetworkState.Connected, network.State);
					PlayerRecord player = server.FindPlayer(App.Instance.Profile.ServerClide);
					Assert.NotNull(player);
					Assert.NotNull(player.TierId);
					Assert.Contains(network.LeagueRoom.Entries, e => e.Name == "Rival 1");
					Assert.Contains(network.LeagueRoom.Entries, e => e.Clide == player.Clide);
				});
			}
		}

		[Fact]
		public void OfflineLeagueRoomIsBuiltFromBots_AndRequestsWaitInTheQueue()
		{
			WithGame(FreePort(), () =>
			{
				NetworkManager network = App.Instance.Network;
				RunUntil(() => network.LastConnectionAttemptTime != default(DateTime) && network.State == NetworkManager.NetworkState.Disconnected, 900);

				network.LeagueRoom.StartRefresh();
				List<LeagueRoomEntryModel> entries = network.LeagueRoom.Entries;
				Assert.Equal(15, entries.Count);
				Assert.Equal(14, entries.Count(e => e.Clide.StartsWith("bot")));
				Assert.Contains(entries, e => e.Clide == App.Instance.Profile.GetServerOrLocalClide());

				network.CheckRequestLeagueRoom();
				Assert.Empty(network.NetworkRequests);
				network.EnqueueRequest(new UpdateLeagueRoomRpcCommand(GameConfigHandler.Instance.GetLeagueRoom(1)));
				RunUntil(() => true, 10);
				Assert.Single(network.NetworkRequests);
				Assert.Empty(network.AwaitingResponses);
			});
		}

		[Fact]
		public void SupercedeRulesOfTheQueue()
		{
			WithGame(FreePort(), () =>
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
			WithGame(FreePort(), () =>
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

				// The next start queues it again; once answered or cleared it leaves the log.
				var next = new NetworkManager(App.Instance.Bus);
				Assert.Single(next.NetworkRequests);
				network.ClearQueue();
				Assert.Empty(new NetworkTransactionLog().LoadLog());
			});
		}
	}
}
