namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// Network settings. Timeouts and intervals are in milliseconds unless noted.
	/// </summary>
	public class NetworkConfig
	{
		public int connectionTimeout;
		public int responseTimeout;
		public int keepAliveTimer;
		public int soReadTimeout;
		public int soWriteTimeout;
		public int timeTravelTolerance;
		public long reconnectAttemptInterval;
		/// <summary>
		/// In seconds.
		/// </summary>
		public int ProfileSendNominalInterval;
		/// <summary>
		/// Player level from which an optional app upgrade is offered.
		/// </summary>
		public int ShowOptionalUpgradeMinLevel;
		/// <summary>
		/// Path of the connecting dialog prefab.
		/// </summary>
		public string connectingDialog;
	}
}
