namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A configured reward as holiday reward tiers list them: it holds the reward it gives and
	/// answers as that reward.
	/// </summary>
	public class RewardTemplate : IRewardProxy
	{
		public Reward reward;

		public int Quantity
		{
			get { return this.reward != null ? this.reward.Quantity : 0; }
		}

		public ICurrencyReward AsCurrencyReward()
		{
			return this.reward != null ? this.reward.AsCurrencyReward() : null;
		}

		public SkinReward AsSkinReward()
		{
			return this.reward != null ? this.reward.AsSkinReward() : null;
		}

		public PlayerBuffReward AsPlayerBuffReward()
		{
			return this.reward != null ? this.reward.AsPlayerBuffReward() : null;
		}

		public DroneReward AsDroneReward()
		{
			return this.reward != null ? this.reward.AsDroneReward() : null;
		}

		public StatReward AsStatReward()
		{
			return this.reward != null ? this.reward.AsStatReward() : null;
		}

		public VehicleBodyReward AsVehicleBodyReward()
		{
			return this.reward != null ? this.reward.AsVehicleBodyReward() : null;
		}

		public IVaultUnlockReward AsVaultUnlockReward()
		{
			return this.reward != null ? this.reward.AsVaultUnlockReward() : null;
		}

		public ISubscriptionReward AsSubscriptionReward()
		{
			return this.reward != null ? this.reward.AsSubscriptionReward() : null;
		}

		/// <summary>
		/// The analytics item group: the name of the reward's kind (RewardUtil.RewardType).
		/// </summary>
		public string GetRewardItemGroup()
		{
			return RewardUtil.GetRewardType(this).ToString();
		}
	}
}
