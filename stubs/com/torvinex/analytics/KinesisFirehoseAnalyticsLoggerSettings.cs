// Stand-in for the maker's analytics library's KinesisFirehoseAnalyticsLoggerSettings
// (com.torvinex.analytics): where the Kinesis logger would send events on AWS.
using Amazon;

namespace com.torvinex.analytics
{
	public class KinesisFirehoseAnalyticsLoggerSettings
	{
		public enum KinesisImplementation
		{
			Firehose
		}

		public string AppId;
		public RegionEndpoint RegionEndpoint;
		public string IdentityPoolId;
		public bool SendEventDispatchTimes;
		public KinesisImplementation implementation;
	}
}
