namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A mission rank, completed by the mission stars it asks for.
	/// </summary>
	public class MissionRankTemplate
	{
		public string id;
		/// <summary>
		/// The mission stars that complete the rank.
		/// </summary>
		public int Stars;
	}
}
