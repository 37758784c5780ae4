using com.torvinex.pangolin.config;
using raksha;

namespace com.torvinex.pangolin.commands
{
	/// <summary>
	/// The granted rewards that were claimed, and whether the player claimed them.
	/// </summary>
	public class ConsumeRewards : ProtoItem
	{
		public Reward[] rewards = new Reward[0];
		public bool userInitiated;
	}
}
