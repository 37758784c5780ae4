namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// The kind of a buff the player holds.
	/// </summary>
	public enum BuffType
	{
		SUBSCRIPTION_BENEFIT
	}
}
