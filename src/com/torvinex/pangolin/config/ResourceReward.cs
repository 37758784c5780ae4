namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A reward of one resource.
	/// </summary>
	public class ResourceReward : Reward
	{
		public Resource resource;
	}
}
