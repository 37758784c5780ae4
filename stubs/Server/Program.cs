// Stand-in for the game server: the program. Listens on 127.0.0.1 at the port given as its
// argument (8000 when left out) until stopped (Ctrl+C or end of input).
using System;
using System.Threading;

namespace PangolinServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = 8000;
			if (args.Length > 0 && !int.TryParse(args[0], out port))
			{
				Console.Error.WriteLine("usage: Server [port]");
				return 2;
			}
			using (var server = new GameServer(port))
			{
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
