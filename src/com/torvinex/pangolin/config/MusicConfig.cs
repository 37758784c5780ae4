namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// Music settings.
	/// </summary>
	public class MusicConfig
	{
		public string AppleMusicUpsellUrl;
	}
}
