namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// The test a stat condition makes against its amount.
	/// </summary>
	public enum EqualityType
	{
		EqualTo,
		LessThan,
		MoreThan,
		LessOrEqualTo,
		MoreOrEqualTo,
		NotEqualTo
	}
}
