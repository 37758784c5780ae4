using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using com.torvinex.pangolin.network;
using com.torvinex.pangolin.ui;
using Newtonsoft.Json.Linq;
using PangolinServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class LeagueTests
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
				EngineLoop.Reset();
				Application.persistentDataPath = Directory.CreateDirectory(data).FullName;
				EngineLoop.AddScene("Startup", Program.BuildStartupScene);
				SceneManager.LoadScene("Startup");
				RunUntil(() => App.Instance != null && App.Instance.Network != null && App.Instance.Profile != null && App.Instance.RootUI != null, 900);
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
			RunUntil(() => (rows = board.GetComponentsInChildren<LeaderboardElement>().Where(e => e.RankNumber > 0 && e.Clide != null).ToArray()).Length >= 15, 600);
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
					RunUntil(() => network.HaveDoneInitialSync && network.LeagueRoom.Entries.Count == GameServer.RoomSize, 900);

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
				RunUntil(() => network.LastConnectionAttemptTime != default(DateTime) && network.State == NetworkManager.NetworkState.Disconnected, 900);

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
					RunUntil(() => network.HaveDoneInitialSync, 900);

					LeagueViewDialog menu = App.Instance.RootUI.AddDialogPrefab(Resources.Load<LeagueViewDialog>("UIPrefabs/LeagueViewMenu"));
					GlobalLeaderboardWidget board = menu.transform.Find("GlobalBoard").GetComponent<GlobalLeaderboardWidget>();
					Transform content = board.transform.Find("GlobalContent");
					Func<LeaderboardElement[]> rows = () => content.GetComponentsInChildren<LeaderboardElement>().Where(e => e.RankNumber > 0).ToArray();
					RunUntil(() => rows().Length > 0, 600);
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
					RunUntil(() => rows().Max(e => e.RankNumber) > firstPage.Length + 10, 600);
					Assert.Contains(rows(), e => e.Clide == "rival-" + (59 - firstPage.Length));
				});
			}
		}
	}
}
