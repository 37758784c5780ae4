namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// How long a race buff lasts.
	/// </summary>
	public enum BuffLifetimeType
	{
		Infinite,
		UntilPlayerHit
	}
}
