using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;
using ModelUpgradeItem = com.torvinex.pangolin.model.UpgradeItem;

namespace com.torvinex.pangolin.Model.Profile
{
	/// <summary>
	/// Upgrade queries on the saved vehicle and drone entries. An upgrade is unlocked when the
	/// entry holds an UpgradeItem of its type.
	/// </summary>
	public static class ProfileTOExtensions
	{
		public static bool IsUpgradeUnlocked(this VehicleProfileTO vehicle, UpgradeType type)
		{
			return FindUpgrade(vehicle.Upgrades, type) != null;
		}

		public static bool IsUpgradeUnlocked(this DroneProfileTO drone, UpgradeType type)
		{
			return FindUpgrade(drone.Upgrades, type) != null;
		}

		/// <summary>
		/// The level of the unlocked upgrade; an upgrade that is not unlocked reads as level 0.
		/// </summary>
		public static int GetUpgradeLevel(this VehicleProfileTO vehicle, UpgradeType type)
		{
			ModelUpgradeItem item = FindUpgrade(vehicle.Upgrades, type);
			return item != null ? item.level : 0;
		}

		public static int GetUpgradeLevel(this DroneProfileTO drone, UpgradeType type)
		{
			ModelUpgradeItem item = FindUpgrade(drone.Upgrades, type);
			return item != null ? item.level : 0;
		}

		/// <summary>
		/// The cost of the next level of this upgrade (the garage's rule: issue 9).
		/// </summary>
		public static Resource GetUpgradeCost(this VehicleProfileTO vehicle, UpgradeType type)
		{
			throw new System.NotImplementedException();
		}

		public static Resource GetUpgradeCost(this DroneProfileTO drone, UpgradeType type)
		{
			throw new System.NotImplementedException();
		}

		private static ModelUpgradeItem FindUpgrade(ModelUpgradeItem[] upgrades, UpgradeType type)
		{
			if (upgrades == null)
			{
				return null;
			}
			for (int i = 0; i < upgrades.Length; i++)
			{
				if (upgrades[i] != null && upgrades[i].upgradeType == type)
				{
					return upgrades[i];
				}
			}
			return null;
		}
	}
}
