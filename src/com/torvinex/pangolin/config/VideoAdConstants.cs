namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// Video advert settings.
	/// </summary>
	public class VideoAdConstants
	{
	}
}
