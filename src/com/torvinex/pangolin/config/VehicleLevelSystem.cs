namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// How a vehicle's armour upgrade raises its health.
	/// </summary>
	public class VehicleLevelSystem
	{
		/// <summary>
		/// The upgrade whose level indexes armorLevels.
		/// </summary>
		public UpgradeType armorUpgrade;
		/// <summary>
		/// Extra health at each armour level.
		/// </summary>
		public int[] armorLevels;
	}
}
