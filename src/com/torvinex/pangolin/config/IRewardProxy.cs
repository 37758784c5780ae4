namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A reward as the reward screens and the profile see it: each As... method gives the reward as that
	/// kind, or null when it is another kind.
	/// </summary>
	public interface IRewardProxy
	{
		ICurrencyReward AsCurrencyReward();
		SkinReward AsSkinReward();
		PlayerBuffReward AsPlayerBuffReward();
		DroneReward AsDroneReward();
		StatReward AsStatReward();
		VehicleBodyReward AsVehicleBodyReward();
		IVaultUnlockReward AsVaultUnlockReward();
		ISubscriptionReward AsSubscriptionReward();

		/// <summary>
		/// How many of the reward are given.
		/// </summary>
		int Quantity { get; }

		/// <summary>
		/// The item group that analytics files the reward under.
		/// </summary>
		string GetRewardItemGroup();
	}
}
