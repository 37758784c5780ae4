// Stand-in for the game server: the program. Listens on 127.0.0.1 at the port given as its
// argument (8000 when left out) until stopped (Ctrl+C or end of input). After the port:
// `maintenance` starts it in maintenance; `optional VERSION` or `force VERSION` makes VERSION the
// newest version of the game, asking an older game for an optional or a forced upgrade;
// `gift REWARD` (a reward as the game's JSON, with its "$type") is held for each new account.
using System;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace PangolinServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = 8000;
			if (args.Length > 0 && !int.TryParse(args[0], out port))
			{
				Console.Error.WriteLine("usage: Server [port] [maintenance] [optional|force VERSION] [gift REWARD]...");
				return 2;
			}
			using (var server = new GameServer(port))
			{
				for (int i = 1; i < args.Length; i++)
				{
					if (args[i] == "maintenance")
					{
						server.Maintenance = true;
					}
					else if ((args[i] == "optional" || args[i] == "force") && i + 1 < args.Length)
					{
						server.ForceUpgrade = args[i] == "force";
						server.LatestVersion = Version.Parse(args[++i]);
					}
					else if (args[i] == "gift" && i + 1 < args.Length)
					{
						server.Gifts.Add(JObject.Parse(args[++i]));
					}
				}
				server.Start();
				var stop = new ManualResetEventSlim();
				Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
				AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();
				stop.Wait();
			}
			return 0;
		}
	}
}
