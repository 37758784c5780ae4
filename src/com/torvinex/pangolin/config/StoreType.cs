namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// The app store the game is installed from.
	/// </summary>
	public enum StoreType
	{
		GooglePlay
	}
}
