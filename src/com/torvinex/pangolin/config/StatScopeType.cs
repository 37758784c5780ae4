namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// The span a statistic is counted over. Every scope name used in the files is a value here.
	/// </summary>
	public enum StatScopeType
	{
		Daily,
		Event,
		General,
		Lifetime,
		Overall,
		Session,
		THIS_RACE,
		TOTAL,
		Transformation,
		_LAST
	}
}
