namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A tag that marks a race situation for missions.
	/// </summary>
	public enum MissionTagType
	{
		Transformation
	}
}
