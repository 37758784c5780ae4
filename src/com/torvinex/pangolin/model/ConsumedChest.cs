using com.torvinex.pangolin.config;
using raksha;

namespace com.torvinex.pangolin.model
{
	/// <summary>
	/// A period chest already paid out for a subscription (unix milliseconds).
	/// </summary>
	public class ConsumedChest : ProtoItem
	{
		public long consumeTimestamp;
		public Reward[] rewards = new Reward[0];
	}
}
