// Stand-in for the maker's shared logger setup (TorviNex.Logger): starts the logger and sends
// performance figures, which here are printed to the log.
using System.Collections.Generic;
using System.Text;

namespace TorviNex.Logger
{
	public class LogSetup
	{
		public static bool Initialised { get; private set; }

		/// <summary>The logger prints to the console from the start; this marks it set up.</summary>
		public static void Init()
		{
			if (Initialised)
			{
				return;
			}
			Initialised = true;
			global::Logger.InfoCh("log", "Logger set up");
		}

		/// <summary>Logs the figures of one performance sample on the "perf" channel.</summary>
		public static void SendPerformanceData(string name, Dictionary<string, object> data)
		{
			var text = new StringBuilder();
			if (data != null)
			{
				foreach (KeyValuePair<string, object> pair in data)
				{
					if (text.Length > 0) text.Append(' ');
					text.Append(pair.Key).Append('=').Append(pair.Value);
				}
			}
			global::Logger.InfoCh("perf", name, text.ToString());
		}
	}
}
