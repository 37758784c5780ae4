namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A group of missions.
	/// </summary>
	public enum MissionCategoryType
	{
		MainMenu,
		Resource,
		Stat
	}
}
