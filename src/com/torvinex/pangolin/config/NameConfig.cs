namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// Rules for player names.
	/// </summary>
	public class NameConfig
	{
	}
}
