namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A reward that starts a subscription. The timestamps are Unix milliseconds.
	/// </summary>
	public class SubscriptionReward : Reward, ISubscriptionReward
	{
		public string OrderId { get; set; }
		public string SubscriptionConfigId { get; set; }

		/// <summary>
		/// The subscription named by SubscriptionConfigId.
		/// </summary>
		public SubscriptionConfig SubscriptionConfig { get; set; }
		public long SubscriptionStartTimestamp { get; set; }
		public long SubscriptionExpiryTimestamp { get; set; }
	}
}
