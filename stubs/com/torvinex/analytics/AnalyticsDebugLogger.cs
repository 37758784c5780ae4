// Stand-in for the maker's analytics library's AnalyticsDebugLogger (com.torvinex.analytics):
// writes each event and its parameters to the log.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace com.torvinex.analytics
{
	public class AnalyticsDebugLogger : AnalyticsLogger<AnalyticsDebugLogger.Settings>
	{
		public class Settings
		{
		}

		public override void LogEvent(string eventName, Dictionary<string, object> parameters)
		{
			Logger.InfoCh("analytics", eventName, JsonConvert.SerializeObject(parameters));
		}
	}
}
