namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A mission rank.
	/// </summary>
	public class MissionRankTemplate
	{
		public string id;
	}
}
