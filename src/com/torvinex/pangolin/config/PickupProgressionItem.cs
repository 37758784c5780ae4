namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// What a pickup gives at one upgrade level.
	/// </summary>
	public class PickupProgressionItem
	{
		public Resource resource;
	}
}
