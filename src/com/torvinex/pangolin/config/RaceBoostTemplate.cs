namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A boost the player can use in a race.
	/// </summary>
	public class RaceBoostTemplate
	{
		public string id;
		public bool enabled;
		public int order;
		/// <summary>
		/// Translation key.
		/// </summary>
		public string name;
		/// <summary>
		/// Translation key.
		/// </summary>
		public string description;
		/// <summary>
		/// Sprite path.
		/// </summary>
		public string image;
		/// <summary>
		/// Hex colour without the '#'.
		/// </summary>
		public string backgroundColour;
		/// <summary>
		/// The resource that counts the boosts held.
		/// </summary>
		public ResourceType quantityCurrency;
		/// <summary>
		/// The buff the boost puts on the player's vehicle for the race, or null.
		/// </summary>
		public BuffTemplate buff;
		public ShopItemTemplate[] upsells;
	}
}
