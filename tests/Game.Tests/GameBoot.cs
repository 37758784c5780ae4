using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Launches the game as the host does and runs its frames, for the tests that boot it.
	/// </summary>
	public static class GameBoot
	{
		/// <summary>A port on this machine that nothing listens on, for a server stand-in.</summary>
		public static int FreePort()
		{
			var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			listener.Start();
			int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		/// <summary>A fresh launch of the Startup scene on a data folder.</summary>
		public static void Launch(string data)
		{
			EngineLoop.Reset();
			Application.persistentDataPath = Directory.CreateDirectory(data).FullName;
			EngineLoop.AddScene("Startup", Program.BuildStartupScene);
			SceneManager.LoadScene("Startup");
		}

		/// <summary>Runs frames, pressing accept on the terms as the host does, until done; what
		/// names the awaited moment in the failure.</summary>
		public static void RunUntil(Func<bool> done, int maxFrames, string what = "done")
		{
			for (int frame = 0; frame < maxFrames && !done(); frame++)
			{
				EngineLoop.RunFrame();
				Program.AcceptTerms();
			}
			Assert.True(done(), what + " not reached in " + maxFrames + " frames");
		}

		/// <summary>Runs frames until done, for at least maxFrames frames or ten seconds of wall
		/// time, since the server answers on its own threads.</summary>
		public static void RunUntilServer(Func<bool> done, int maxFrames)
		{
			var clock = System.Diagnostics.Stopwatch.StartNew();
			for (int frame = 0; (frame < maxFrames || clock.Elapsed.TotalSeconds < 10) && !done(); frame++)
			{
				EngineLoop.RunFrame();
				Program.AcceptTerms();
				System.Threading.Thread.Sleep(1);
			}
			Assert.True(done(), "not reached in " + maxFrames + " frames");
		}

		public static void RunFrames(int frames)
		{
			for (int frame = 0; frame < frames; frame++)
			{
				EngineLoop.RunFrame();
			}
		}
	}
}
