namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// An amount of one kind of resource: a cost, a reward amount or a stored amount.
	/// </summary>
	public class Resource
	{
		public ResourceType type;
		public int amount;
	}
}
