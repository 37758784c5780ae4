// Stand-in for the maker's analytics library's KinesisFirehoseAnalyticsLogger
// (com.torvinex.analytics): AWS cannot be had here, so each event it would send is recorded in
// the log.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace com.torvinex.analytics
{
	public class KinesisFirehoseAnalyticsLogger : AnalyticsLogger<KinesisFirehoseAnalyticsLoggerSettings>
	{
		public override void LogEvent(string eventName, Dictionary<string, object> parameters)
		{
			Logger.InfoCh("kinesis", Settings.implementation, eventName, JsonConvert.SerializeObject(parameters));
		}
	}
}
