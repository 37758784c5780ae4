using raksha;

namespace com.torvinex.pangolin.model
{
	/// <summary>
	/// A bought subscription; the timestamps are unix milliseconds.
	/// </summary>
	public class CurrentSubscription : ProtoItem
	{
		public string subscriptionConfigId;
		public long subscriptionStartTimestamp;
		public long subscriptionExpiryTimestamp;
		public string orderId;
		public ConsumedChest[] consumedChests = new ConsumedChest[0];
	}
}
