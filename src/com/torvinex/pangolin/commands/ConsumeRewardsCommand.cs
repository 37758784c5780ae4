using com.torvinex.pangolin.config;
using com.torvinex.rpc;

namespace com.torvinex.pangolin.commands
{
	/// <summary>
	/// Tells the server that the rewards it granted have been claimed (sent by issue 6).
	/// </summary>
	public class ConsumeRewardsCommand : IAuditCommand
	{
		private Reward[] rewards;

		private bool userInitiated;

		public static ConsumeRewardsCommand Create(Reward[] rewards, bool userInitiated)
		{
			return new ConsumeRewardsCommand
			{
				rewards = rewards,
				userInitiated = userInitiated
			};
		}

		public CallStatus CallStatus { get; private set; }
	}
}
