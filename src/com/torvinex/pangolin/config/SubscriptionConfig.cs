namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A subscription: the buff it gives and the chest it awards each period.
	/// </summary>
	public class SubscriptionConfig
	{
		public string id;
		public PlayerBuffTemplate playerBuff;
		/// <summary>
		/// Length of a period, in seconds.
		/// </summary>
		public int redeemPeriod;
		/// <summary>
		/// Length of a subscription bought in the store, in seconds.
		/// </summary>
		public int duration;
		/// <summary>
		/// Chests that can be claimed each period.
		/// </summary>
		public int periodRedeemLimit;
		public string periodChest_id;
		/// <summary>
		/// The chest named by periodChest_id.
		/// </summary>
		public ChestTemplate periodChest;
	}
}
