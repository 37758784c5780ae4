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
		/// What the mission counts, which MissionHUD resolves it by after a race: a resource
		/// gained (Resource) or another stat (Stat).
		/// </summary>
		public MissionCategoryType Category;
	}
}
