namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A drone that flies beside the player's vehicle.
	/// </summary>
	public class DroneTemplate
	{
		public string id;
		public string prefab;
		public string explosionPrefab;
		public DroneColour[] colors;
		/// <summary>
		/// Null means the drone is free.
		/// </summary>
		public Resource unlock_cost;
		public VehicleUnlockRequirementOtherVehicle requireOtherVehicle;
		public VehicleUnlockRequirementPlayerLevel requirePlayerLevel;
		public VehicleUnlockRequirementStat requireStat;
		public UpgradeItem[] upgradeOptions;
		public WeaponSystemTemplate weaponSystem;

		/// <summary>
		/// The configured maximum level of the upgrade of this type, or 0 when there is no such upgrade.
		/// </summary>
		public int GetUpgradeMaxLevel(UpgradeType type)
		{
			if (this.upgradeOptions == null)
			{
				return 0;
			}
			for (int i = 0; i < this.upgradeOptions.Length; i++)
			{
				if (this.upgradeOptions[i] != null && this.upgradeOptions[i].upgradeType == type)
				{
					return this.upgradeOptions[i].maxLevel;
				}
			}
			return 0;
		}
	}
}
