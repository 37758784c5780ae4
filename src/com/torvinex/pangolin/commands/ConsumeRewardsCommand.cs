using com.torvinex.pangolin.config;
using raksha;

namespace com.torvinex.pangolin.commands
{
	/// <summary>
	/// Tells the server that the rewards it granted have been claimed, so it grants them no more.
	/// </summary>
	public class ConsumeRewardsCommand : AbstractGameServiceRpc<ConsumeRewards, ProtoItem>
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

		public override string RpcName
		{
			get { return "CONSUME_REWARDS"; }
		}

		protected override void PopulateRequest(ConsumeRewards request)
		{
			request.rewards = rewards;
			request.userInitiated = userInitiated;
		}

		protected override void HandleResponse(ProtoItem response)
		{
		}
	}
}
