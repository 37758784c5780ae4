namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// Where a change of resources comes from (for tracking and analytics).
	/// </summary>
	public enum RewardTerminal
	{
		DefaultRaceReward,
		GARAGE,
		LeaguePromotion,
		NullOrReset,
		PlayerSubscriptions,
		RaceContinue,
		RaceEnd,
		Shop,
		VaultUnlocked,
		VideoAd
	}
}
