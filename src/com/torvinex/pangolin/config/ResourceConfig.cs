namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// How a resource is shown, and how much of it a player starts with, holds and recharges.
	/// </summary>
	public class ResourceConfig
	{
		public ResourceType resource;
		/// <summary>
		/// Sprite path.
		/// </summary>
		public string icon;
		/// <summary>
		/// Sprite path.
		/// </summary>
		public string blurredIcon;
		/// <summary>
		/// The amount a new player starts with.
		/// </summary>
		public int startAmount;
		/// <summary>
		/// The most a player can hold; 0 or less means no cap.
		/// </summary>
		public int cap;
		/// <summary>
		/// Seconds for one unit to recharge while below the cap; 0 or less means no recharge.
		/// </summary>
		public int rechargeSecs;
	}
}
