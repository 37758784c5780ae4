namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// The set of upgrades the player (rather than a vehicle) can unlock.
	/// </summary>
	public class PlayerUpgrades
	{
		public UpgradeItem[] upgradeOptions;
	}
}
