namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A pickup on the road.
	/// </summary>
	public class PickupTemplate
	{
		public string id;
		/// <summary>
		/// The upgrade whose level selects the entry of pickupLevels.
		/// </summary>
		public UpgradeType upgradeRef;
		public PickupProgressionItem[] pickupLevels;
		public string prefab;
		/// <summary>
		/// Prefab used while the pickup is boosted.
		/// </summary>
		public string boostedPrefab;
	}
}
