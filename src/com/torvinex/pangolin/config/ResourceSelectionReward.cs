namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A reward that stands for one resource reward per resource.
	/// </summary>
	public class ResourceSelectionReward : Reward
	{
		public Resource[] resources;
	}
}
