// Stand-in for the maker's network library's NetworkConfiguration (com.torvinex.network): the
// timeouts and retries of the connection to the server (times in milliseconds) and its host.
namespace com.torvinex.network
{
	public class NetworkConfiguration
	{
		public int connectionTimeout;
		public int responseTimeout;
		public int keepAliveTimer;
		public int soReadTimeout;
		public int soWriteTimeout;
		public int timeTravelTolerance;
		public int retryCount;
		public int retryWaitTime;
		public INetworkLoggable logger;
		public string host;
	}
}
