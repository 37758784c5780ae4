using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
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

		/// <summary>
		/// The server has let the rewards go: they are applied to the profile, then announced with
		/// ServerRewardClaimCompleteEvent, so they are shown.
		/// </summary>
		protected override void HandleResponse(ProtoItem response)
		{
			PlayerProfile profile = App.Instance.Profile;
			profile.Rewards.ApplyServerRewards(rewards);
			profile.EventBus.Fire(new ServerRewardClaimCompleteEvent { Rewards = rewards, UserInitiated = userInitiated });
		}
	}
}
