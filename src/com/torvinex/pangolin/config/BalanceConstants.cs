namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// Game balance values.
	/// </summary>
	public class BalanceConstants
	{
		/// <summary>
		/// Sorted by ascending levelDifferential; entry 0 is the default.
		/// </summary>
		public XPBalanceEntry[] XPBalanceTable;
		/// <summary>
		/// XP for passing a rival in a race, before the XPBalanceTable scales it by the level
		/// difference.
		/// </summary>
		public int XPPerRival;
		/// <summary>
		/// Cost of each continue; later continues use the last entry.
		/// </summary>
		public Resource[] ContinueCosts;
	}
}
