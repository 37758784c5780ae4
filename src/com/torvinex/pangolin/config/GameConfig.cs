/*
 * Holds the config's tables as they are read, and then a single OnDeserialized pass turns id
 * references into direct object links. That pass walks the six vehicle tables, the drones, the
 * in-app purchase chests, the subscriptions, the chest rewards and the holiday reward tiers. Each
 * id is resolved through the Get...ById methods or through the private FindChest and FindVehicle
 * helpers, and all of these end in FindById. A non-empty id that matches nothing sets its link to
 * null and raises no error. Every lookup is a linear scan that takes the first match, so with
 * duplicate ids the earliest entry wins.
 */
using System;
using System.Runtime.Serialization;

namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// The root of the game's config: every table of templates and the settings, as the config store
	/// reads it (the baked copy in Resources/config, or a newer copy from the server). The Get...ById
	/// methods look an entry up by its id and give null when there is none. An entry used in several
	/// places is written once and referred to elsewhere with Newtonsoft's "$id"/"$ref"; a field
	/// named X_id names an entry by its id, and X is set to that entry once the config is read.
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
		public MissionTemplate[] MissionDatabase;
		public MissionRankTemplate[] MissionRankDatabase;
		public PlayerLevelTemplate[] PlayerLevelDatabase;
		public LeagueRoomTemplate[] LeagueRoomDatabase;
		public InAppPurchaseSkuTemplate[] InAppPurchaseSkuDatabase;
		public InAppPurchaseChestTemplate[] InAppPurchaseChestDatabase;
		/// <summary>
		/// Every chest, named by the chest_id fields.
		/// </summary>
		public ChestTemplate[] ChestDatabase;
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
		public OnboardingFlowTemplate[] OnboardingFlows;

		/// <summary>
		/// Returns the version string as it was read, without parsing it. The result is null when
		/// the config leaves the version out.
		/// </summary>
		public string GetVersion()
		{
			return this.version;
		}

		/// <summary>
		/// Searches only the player table. FindVehicle chains all six vehicle tables for ids whose
		/// table is not known.
		/// </summary>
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

		/// <summary>
		/// Skin and body configs are keyed by a number rather than a string, which matches the
		/// nullable defaultSkin_id that OnDeserialized unwraps.
		/// </summary>
		public SkinConfig GetSkinConfigById(uint id)
		{
			return FindById(this.SkinConfigs, t => t.id == id);
		}

		public VehicleBodyConfig GetVehicleBodyConfigById(uint id)
		{
			return FindById(this.VehicleBodyConfigs, t => t.id == id);
		}

		/// <summary>
		/// Shop items are matched on their capitalised Id member, unlike the other tables, which
		/// use id.
		/// </summary>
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

		/// <summary>
		/// Sets each X field from its X_id once the config has been read: the vehicles' default
		/// skins and required vehicles, the drones' required vehicles, the products and chests of
		/// the in-app purchase chests, the subscriptions' period chests, the chests that chest
		/// rewards give and the subscriptions that subscription rewards start.
		/// </summary>
		[OnDeserialized]
		internal void OnDeserialized(StreamingContext context)
		{
			// Groups the six vehicle tables so that skins and required vehicles are resolved in
			// one loop. A table the config leaves null is skipped through the empty-array
			// fallback. The [OnDeserialized] hook runs after the object's members have been
			// filled, so every table is already complete when these cross-table lookups run.
			VehicleTemplate[][] vehicleTables = new VehicleTemplate[][]
			{
				this.PlayerVehicleDatabase, this.NpcVehicleDatabase, this.RivalVehicleDatabase,
				this.TransformationVehicleDatabase, this.LeagueBossVehicleDatabase, this.BossVehicleDatabase,
			};
			foreach (VehicleTemplate[] table in vehicleTables)
			{
				foreach (VehicleTemplate vehicle in table ?? new VehicleTemplate[0])
				{
					// Only a present id is looked up, so a null id leaves defaultSkin as it was
					// read. An id with no matching skin sets defaultSkin to null.
					if (vehicle.defaultSkin_id != null)
					{
						vehicle.defaultSkin = GetSkinConfigById(vehicle.defaultSkin_id.Value);
					}
					// Any vehicle's requirement is searched across every vehicle table, so a
					// player vehicle can name, for example, a boss vehicle's id.
					ResolveRequiredVehicle(vehicle.requireOtherVehicle);
				}
			}

			// Drones use the same resolution, but the search covers only the vehicle tables, so a
			// drone can require a vehicle and never another drone.
			foreach (DroneTemplate drone in this.DroneDatabase ?? new DroneTemplate[0])
			{
				ResolveRequiredVehicle(drone.requireOtherVehicle);
			}

			// Both links are optional. An empty or null sku_id or chest_id leaves the matching
			// field as it was read.
			foreach (InAppPurchaseChestTemplate iapChest in this.InAppPurchaseChestDatabase ?? new InAppPurchaseChestTemplate[0])
			{
				if (!string.IsNullOrEmpty(iapChest.sku_id))
				{
					iapChest.sku = GetInAppPurchaseSkuDatabaseById(iapChest.sku_id);
				}
				if (!string.IsNullOrEmpty(iapChest.chest_id))
				{
					iapChest.chest = FindChest(iapChest.chest_id);
				}
			}

			foreach (SubscriptionConfig subscription in this.SubscriptionConfigs ?? new SubscriptionConfig[0])
			{
				if (!string.IsNullOrEmpty(subscription.periodChest_id))
				{
					subscription.periodChest = FindChest(subscription.periodChest_id);
				}
			}

			// GetRewards returns an empty array for a chest with no reward list, so the inner loop
			// needs no null check.
			foreach (ChestTemplate chest in this.ChestDatabase ?? new ChestTemplate[0])
			{
				foreach (Reward reward in chest.GetRewards())
				{
					ResolveReward(reward);
				}
			}

			// Holidays without mechanics or without reward tiers are skipped. Each tier's entries
			// wrap the Reward to resolve in their reward field.
			foreach (HolidayConfig holiday in this.holidays ?? new HolidayConfig[0])
			{
				if (holiday.mechanics == null || holiday.mechanics.rewardTiers == null)
				{
					continue;
				}
				foreach (HolidayRewardTier tier in holiday.mechanics.rewardTiers)
				{
					foreach (RewardTemplate reward in tier.rewards ?? new RewardTemplate[0])
					{
						ResolveReward(reward.reward);
					}
				}
			}
		}

		/// <summary>
		/// A null requirement or an empty vehicle_id is left alone. Otherwise the vehicle link is
		/// replaced, and it becomes null if no table holds that id.
		/// </summary>
		private void ResolveRequiredVehicle(VehicleUnlockRequirementOtherVehicle requirement)
		{
			if (requirement != null && !string.IsNullOrEmpty(requirement.vehicle_id))
			{
				requirement.vehicle = FindVehicle(requirement.vehicle_id);
			}
		}

		/// <summary>
		/// Only the chest lookup tests for a null reward. The SubscriptionReward cast also gives
		/// null for a null reward, so the second step is skipped as well. A chest_id is resolved on
		/// any reward type, while only subscription rewards get their config looked up.
		/// </summary>
		private void ResolveReward(Reward reward)
		{
			if (reward != null && !string.IsNullOrEmpty(reward.chest_id))
			{
				reward.chest = FindChest(reward.chest_id);
			}
			SubscriptionReward subscription = reward as SubscriptionReward;
			if (subscription != null)
			{
				// This assignment happens whenever the reward is a subscription reward, so an
				// unknown SubscriptionConfigId leaves SubscriptionConfig null.
				subscription.SubscriptionConfig = GetSubscriptionConfigById(subscription.SubscriptionConfigId);
			}
		}

		private ChestTemplate FindChest(string id)
		{
			return FindById(this.ChestDatabase, t => t.id == id);
		}

		/// <summary>
		/// Tables are tried in the order player, NPC, rival, transformation, league boss, boss, and
		/// the first table holding the id wins. For example, an id present in both the rival and
		/// boss tables resolves to the rival entry.
		/// </summary>
		private VehicleTemplate FindVehicle(string id)
		{
			return GetPlayerVehicleDatabaseById(id)
				?? GetNpcVehicleDatabaseById(id)
				?? GetRivalVehicleDatabaseById(id)
				?? GetTransformationVehicleDatabaseById(id)
				?? GetLeagueBossVehicleDatabaseById(id)
				?? GetBossVehicleDatabaseById(id);
		}

		/// <summary>
		/// Scans in array order and returns the first non-null entry the predicate accepts, or null
		/// for a null table or no match. Null entries are skipped before the predicate runs, so the
		/// lambdas never receive a null entry.
		/// </summary>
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
