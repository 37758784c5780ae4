namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// The sub type of a raw reward entry (compared as an int); 0, the default, is a plain reward
	/// taken as it is.
	/// </summary>
	public enum RewardSubType
	{
		Buff = 1,
		CurrencySelection = 2,
		ResourceSelection = 3
	}
}
