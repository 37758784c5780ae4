namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// The sub type of a raw reward entry (compared as an int).
	/// </summary>
	public enum RewardSubType
	{
		Buff,
		CurrencySelection,
		ResourceSelection
	}
}
