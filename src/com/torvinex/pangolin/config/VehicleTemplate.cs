namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A vehicle: the player's cars, enemies, rivals, transformations and bosses all use this template.
	/// </summary>
	public class VehicleTemplate
	{
		public string id;
		/// <summary>
		/// Translation key.
		/// </summary>
		public string name;
		/// <summary>
		/// Vehicle level; player vehicles have one vehicle per whole level.
		/// </summary>
		public float level;
		public int health;
		public float speed;
		/// <summary>
		/// Score for destroying it.
		/// </summary>
		public int pointsValue;
		public float distanceScoreMultiplier;
		/// <summary>
		/// Marks the strongest enemy of its level in a zone.
		/// </summary>
		public bool tierFlagship;
		/// <summary>
		/// A transformation that does not run out.
		/// </summary>
		public bool permanent;
		/// <summary>
		/// How long a transformation lasts, in seconds.
		/// </summary>
		public float duration;
		/// <summary>
		/// Tag set while this vehicle (a transformation) is active.
		/// </summary>
		public MissionTagType missionTag;
		/// <summary>
		/// Path of the vehicle view prefab.
		/// </summary>
		public string prefab;
		public string armorPrefab;
		public string explosionPrefab;
		/// <summary>
		/// Texture path.
		/// </summary>
		public string specular;
		public VehicleLivery[] liveries;
		public LiverySlot defaultLivery;
		public uint? defaultSkin_id;
		/// <summary>
		/// The skin named by defaultSkin_id.
		/// </summary>
		public SkinConfig defaultSkin;
		/// <summary>
		/// Old string id of the default skin, used when defaultSkin_id is not set.
		/// </summary>
		public string defaultSkinOld;
		/// <summary>
		/// Null means the vehicle is free.
		/// </summary>
		public Resource unlockCost;
		public VehicleUnlockRequirementOtherVehicle requireOtherVehicle;
		public VehicleUnlockRequirementPlayerLevel requirePlayerLevel;
		public VehicleUnlockRequirementStat requireStat;
		public UpgradeItem[] upgradeOptions;
		public VehicleLevelSystem levelSystem;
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
