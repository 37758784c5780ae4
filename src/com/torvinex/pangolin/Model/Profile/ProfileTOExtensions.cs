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
		/// The level of the unlocked upgrade; an upgrade that is not unlocked, or of a vehicle or
		/// drone not owned (no entry: the garage rows ask before they check ownership), reads as
		/// level 0.
		/// </summary>
		public static int GetUpgradeLevel(this VehicleProfileTO vehicle, UpgradeType type)
		{
			ModelUpgradeItem item = vehicle != null ? FindUpgrade(vehicle.Upgrades, type) : null;
			return item != null ? item.level : 0;
		}

		public static int GetUpgradeLevel(this DroneProfileTO drone, UpgradeType type)
		{
			ModelUpgradeItem item = drone != null ? FindUpgrade(drone.Upgrades, type) : null;
			return item != null ? item.level : 0;
		}

		/// <summary>
		/// The cost of the next level of this upgrade: the template's level cost at the current
		/// level, as PlayerGarage charges it; null past the listed costs or for an unknown option.
		/// </summary>
		public static Resource GetUpgradeCost(this VehicleProfileTO vehicle, UpgradeType type)
		{
			VehicleTemplate template = GameConfigHandler.Instance.GetVehicleById(vehicle.Template);
			return template != null ? LevelCost(template.upgradeOptions, type, vehicle.GetUpgradeLevel(type)) : null;
		}

		public static Resource GetUpgradeCost(this DroneProfileTO drone, UpgradeType type)
		{
			DroneTemplate template = GameConfigHandler.Instance.Data.GetDroneDatabaseById(drone.Template);
			return template != null ? LevelCost(template.upgradeOptions, type, drone.GetUpgradeLevel(type)) : null;
		}

		private static Resource LevelCost(com.torvinex.pangolin.config.UpgradeItem[] options, UpgradeType type, int level)
		{
			if (options == null)
			{
				return null;
			}
			for (int i = 0; i < options.Length; i++)
			{
				if (options[i] != null && options[i].upgradeType == type)
				{
					Resource[] costs = options[i].levelCost;
					return costs != null && level < costs.Length ? costs[level] : null;
				}
			}
			return null;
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
