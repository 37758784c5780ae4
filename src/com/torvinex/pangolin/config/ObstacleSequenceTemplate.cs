namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A sequence of obstacles spawned together.
	/// </summary>
	public class ObstacleSequenceTemplate
	{
		public string id;
	}
}
