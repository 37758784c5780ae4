namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A currency that a vault collects.
	/// </summary>
	public class VaultCurrency
	{
		public ResourceType resource;
		public bool IsCollectable;
		/// <summary>
		/// Collected from race pickups.
		/// </summary>
		public bool racePickup;
		/// <summary>
		/// Share of each gain of the currency that goes into the vault.
		/// </summary>
		public float awardMultiplier;
		public int preloadedStartAmount;
		/// <summary>
		/// 0 or less means no cap.
		/// </summary>
		public int maximumStorable;
		public int minimumRequiredToPermitOpening;

		/// <summary>
		/// True when gains from this source go into the vault: every gain but the vault's own
		/// payout, which would otherwise refill the vault it empties.
		/// </summary>
		public bool IsSourceMatch(RewardTerminal terminal)
		{
			return terminal != RewardTerminal.VaultUnlocked;
		}
	}
}
