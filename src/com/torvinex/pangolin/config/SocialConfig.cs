namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// Social sign-in settings.
	/// </summary>
	public class SocialConfig
	{
		/// <summary>
		/// In seconds.
		/// </summary>
		public float gameCenterAutomaticLoginTimeout;
		/// <summary>
		/// In seconds.
		/// </summary>
		public float googlePlayGamesAutomaticLoginTimeout;
	}
}
