namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// What a weapon hardpoint targets. No value is named by the files yet; the race models (issue 7) name them.
	/// </summary>
	public enum TargetType
	{
	}
}
