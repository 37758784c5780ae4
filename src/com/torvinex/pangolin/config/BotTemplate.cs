namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A bot that fills a league room.
	/// </summary>
	public class BotTemplate
	{
		public string name;
		/// <summary>
		/// Path of the profile image.
		/// </summary>
		public string picture;
	}
}
