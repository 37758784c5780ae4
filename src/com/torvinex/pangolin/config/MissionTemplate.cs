namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A mission: a statistic to raise by an amount.
	/// </summary>
	public class MissionTemplate
	{
		public string id;
		/// <summary>
		/// Translation key.
		/// </summary>
		public string Name;
		public StatType Stat;
		public long Amount;
		/// <summary>
		/// The group the mission is given in; the daily missions of the main menu by default.
		/// </summary>
		public MissionCategoryType Category;
	}
}
