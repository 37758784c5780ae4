namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// The rules of a holiday: its race zone, entry cost and reward tiers.
	/// </summary>
	public class HolidayMechanics
	{
		public ZoneTemplate raceZone;
		/// <summary>
		/// Null means entry is free.
		/// </summary>
		public Resource entryCost;
		public HolidayRewardTier[] rewardTiers;
	}
}
