using System;

namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// The root of the game's config: every table of templates and the settings, as the config store
	/// reads it (the baked copy in Resources/config, or a newer copy from the server). The Get...ById
	/// methods look an entry up by its id and give null when there is none.
	/// </summary>
	public class GameConfig
	{
		public string version;
		public string minimumClientVersion;
		public string maximumClientVersion;

		public GlobalConfig GlobalConfig;
		public ResourcesConfig ResourcesConfig;
		public SocialConfig SocialConfig;
		public NetworkConfig NetworkConfig;
		public SystemConfig SystemConfig;
		public ShopConfig ShopConfig;
		public NameConfig NameConfig;
		public MusicConfig MusicConfig;

		public VehicleTemplate[] PlayerVehicleDatabase;
		public VehicleTemplate[] NpcVehicleDatabase;
		public VehicleTemplate[] RivalVehicleDatabase;
		public VehicleTemplate[] TransformationVehicleDatabase;
		public VehicleTemplate[] LeagueBossVehicleDatabase;
		public VehicleTemplate[] BossVehicleDatabase;
		public DroneTemplate[] DroneDatabase;
		public WeaponTemplate[] WeaponDatabase;
		public ZoneTemplate[] ZoneDatabase;
		public PickupTemplate[] PickupDatabase;
		public BuffTemplate[] BuffDatabase;
		public ObstacleTemplate[] ObstacleDatabase;
		public MissionRankTemplate[] MissionRankDatabase;
		public PlayerLevelTemplate[] PlayerLevelDatabase;
		public LeagueRoomTemplate[] LeagueRoomDatabase;
		public InAppPurchaseSkuTemplate[] InAppPurchaseSkuDatabase;
		public InAppPurchaseChestTemplate[] InAppPurchaseChestDatabase;
		public EventTemplate[] EventDatabase;
		public VideoEventTemplate[] VideoEventDatabase;
		public FeatureFlag[] FeatureFlagDatabase;
		public SkinConfig[] SkinConfigs;
		public VehicleBodyConfig[] VehicleBodyConfigs;
		public ShopItemTemplate[] ShopItems;
		public VaultTemplate[] VaultTemplates;
		public SubscriptionConfig[] SubscriptionConfigs;
		public RaceBoostTemplate[] RaceBoostTemplates;
		public LocalNotificationConfig[] LocalNotifications;
		public HolidayConfig[] holidays;

		public string GetVersion()
		{
			return this.version;
		}

		public VehicleTemplate GetPlayerVehicleDatabaseById(string id)
		{
			return FindById(this.PlayerVehicleDatabase, t => t.id == id);
		}

		public VehicleTemplate GetNpcVehicleDatabaseById(string id)
		{
			return FindById(this.NpcVehicleDatabase, t => t.id == id);
		}

		public VehicleTemplate GetRivalVehicleDatabaseById(string id)
		{
			return FindById(this.RivalVehicleDatabase, t => t.id == id);
		}

		public VehicleTemplate GetTransformationVehicleDatabaseById(string id)
		{
			return FindById(this.TransformationVehicleDatabase, t => t.id == id);
		}

		public VehicleTemplate GetLeagueBossVehicleDatabaseById(string id)
		{
			return FindById(this.LeagueBossVehicleDatabase, t => t.id == id);
		}

		public VehicleTemplate GetBossVehicleDatabaseById(string id)
		{
			return FindById(this.BossVehicleDatabase, t => t.id == id);
		}

		public DroneTemplate GetDroneDatabaseById(string id)
		{
			return FindById(this.DroneDatabase, t => t.id == id);
		}

		public LeagueRoomTemplate GetLeagueRoomDatabaseById(string id)
		{
			return FindById(this.LeagueRoomDatabase, t => t.id == id);
		}

		public InAppPurchaseSkuTemplate GetInAppPurchaseSkuDatabaseById(string id)
		{
			return FindById(this.InAppPurchaseSkuDatabase, t => t.id == id);
		}

		public EventTemplate GetEventDatabaseById(string id)
		{
			return FindById(this.EventDatabase, t => t.id == id);
		}

		public VideoEventTemplate GetVideoEventDatabaseById(string id)
		{
			return FindById(this.VideoEventDatabase, t => t.id == id);
		}

		public FeatureFlag GetFeatureFlagDatabaseById(string id)
		{
			return FindById(this.FeatureFlagDatabase, t => t.id == id);
		}

		public SkinConfig GetSkinConfigById(uint id)
		{
			return FindById(this.SkinConfigs, t => t.id == id);
		}

		public VehicleBodyConfig GetVehicleBodyConfigById(uint id)
		{
			return FindById(this.VehicleBodyConfigs, t => t.id == id);
		}

		public ShopItemTemplate GetShopItemById(string id)
		{
			return FindById(this.ShopItems, t => t.Id == id);
		}

		public VaultTemplate GetVaultTemplateById(string id)
		{
			return FindById(this.VaultTemplates, t => t.id == id);
		}

		public SubscriptionConfig GetSubscriptionConfigById(string id)
		{
			return FindById(this.SubscriptionConfigs, t => t.id == id);
		}

		private static T FindById<T>(T[] table, Func<T, bool> matches) where T : class
		{
			if (table == null)
			{
				return null;
			}
			for (int i = 0; i < table.Length; i++)
			{
				if (table[i] != null && matches(table[i]))
				{
					return table[i];
				}
			}
			return null;
		}
	}
}
