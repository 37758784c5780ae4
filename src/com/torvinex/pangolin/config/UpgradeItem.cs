namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// One upgrade option of a vehicle, a drone or the player: its slot, costs and level limits.
	/// </summary>
	public class UpgradeItem
	{
		public UpgradeType upgradeType;
		/// <summary>
		/// Cost to unlock the upgrade; null means it is unlocked for free.
		/// </summary>
		public Resource unlockCost;
		/// <summary>
		/// Cost of each level, indexed by the current level.
		/// </summary>
		public Resource[] levelCost;
		public int maxLevel;
		/// <summary>
		/// Number of stars; with stars the level limit is stars held times levelsPerStar, less one.
		/// </summary>
		public int stars;
		public int levelsPerStar;
		/// <summary>
		/// Sound played when the upgrade is bought.
		/// </summary>
		public string sfx;
		/// <summary>
		/// Sprite path.
		/// </summary>
		public string icon;
		/// <summary>
		/// Translation key of the name.
		/// </summary>
		public string locString;
		/// <summary>
		/// Translation key of the description.
		/// </summary>
		public string locDesc;
	}
}
