namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// How a zone scales its enemies or speed.
	/// </summary>
	public enum DifficultyType
	{
		Default,
		Fixed
	}
}
