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
		/// True when gains from this source go into the vault as they come: every gain but the
		/// vault's own payout, which would otherwise refill the vault it empties, and a race's
		/// pickups (RaceEnd), which the race's end adds at once
		/// (PlayerVault.EnqueueGameSessionResources).
		/// </summary>
		public bool IsSourceMatch(RewardTerminal terminal)
		{
			return terminal != RewardTerminal.VaultUnlocked && terminal != RewardTerminal.RaceEnd;
		}
	}
}
