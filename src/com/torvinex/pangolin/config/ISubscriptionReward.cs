namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A reward that starts a subscription. The timestamps are Unix milliseconds.
	/// </summary>
	public interface ISubscriptionReward
	{
		string OrderId { get; }
		string SubscriptionConfigId { get; }
		SubscriptionConfig SubscriptionConfig { get; }
		long SubscriptionStartTimestamp { get; }
		long SubscriptionExpiryTimestamp { get; }
	}
}
