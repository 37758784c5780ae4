using com.torvinex.pangolin.config;
using raksha;

namespace com.torvinex.pangolin.model
{
	/// <summary>
	/// The whole saved profile as it is written to disk and sent to the server. PlayerProfile
	/// writes the top-level fields and each profile part writes its own section.
	/// </summary>
	public class UserProfileTO : ProtoItem
	{
		// Written by PlayerProfile.
		public string LocalClide;
		public string ServerClide;
		public int Version;
		public ulong SendId;
		public string Name;
		public string SanitisedName;
		public bool RequireNewName;
		public bool IsInMaintenanceMode;
		public string[] AvailableVehicles = new string[0];
		public string ProfileImage;
		public int LeagueTier;
		public int LeaguePosition;
		public bool LeagueBossKilled;
		public long RegistrationDateTs;
		public long LastSaveSecs;

		// Written by PlayerGarage.
		public VehicleProfileTO[] Vehicles = new VehicleProfileTO[0];
		public DroneProfileTO[] Drones = new DroneProfileTO[0];
		public string CurrentVehicleTemplateId;
		// Legacy selection by per-vehicle id, read only when CurrentVehicleTemplateId is empty.
		public string CurrentVehicleId;

		// Written by PlayerShop; the dates are DateTime.ToBinary values.
		public long ShopCooldownStart;
		public long ShopNextOfferNotification;
		public bool ShopNextOfferNotificationShown;
		public ShopItemRecordTO[] ShopItemRecords = new ShopItemRecordTO[0];

		// Written by PlayerStats.
		public StatEntryTO[] Stats = new StatEntryTO[0];
		public StatEntryTO[] DayStats = new StatEntryTO[0];
		public PurchaseDayStat[] PurchaseDayStats = new PurchaseDayStat[0];
		// Unix milliseconds, newest first.
		public long[] LastLoginTimes = new long[0];

		// Written by PlayerVault.
		public UserVault Vault;

		// Written by PlayerPurchaseRecords.
		public PurchaseRecord[] PurchaseRecords = new PurchaseRecord[0];

		// Written by PlayerSubscriptions.
		public CurrentSubscription[] CurrentSubscriptions = new CurrentSubscription[0];

		// Written by PlayerResources: the amount of each resource held, and the server time
		// (DateTime.ToBinary) from which the next key is counted.
		public Resource[] Resources = new Resource[0];
		public long KeyRechargeStart;

		// Written by PlayerItemUpgrades: the unlocked upgrades of the player's own items.
		public UpgradeItem[] ItemUpgrades = new UpgradeItem[0];

		// Written by PlayerMissions; the refresh time is a DateTime.ToBinary value.
		public MissionEntryTO[] Missions = new MissionEntryTO[0];
		public long MissionsRefreshed;
		public int MissionsRefreshOffsetSecs;
		public string MissionRank;

		// Written by PlayerMissionTags.
		public MissionTagType[] MissionTags = new MissionTagType[0];

		// Written by PlayerEvents; null while no event is active.
		public EventEntryTO ActiveEvent;

		// Written by PlayerAds: the video events offered and still running.
		public VideoEntryTO[] VideoEvents = new VideoEntryTO[0];

		// Written by PlayerBuffs.
		public PlayerBuff[] Buffs = new PlayerBuff[0];

		// Written by PlayerSkins and PlayerBodies: the ids of the skins and bodies owned.
		public uint[] UnlockedSkins = new uint[0];
		public uint[] UnlockedBodies = new uint[0];

		// Written by PlayerRewardCounter.
		public ChestItemsConsumedTO[] ChestItemsConsumed = new ChestItemsConsumedTO[0];

		// Written by PlayerRaceBoosts: the ids of the race boosts selected.
		public string[] SelectedRaceBoosts = new string[0];

		// Written by PlayerAccountMigrations: unix milliseconds of each move of the account.
		public long[] AccountMigrations = new long[0];

		// Written by PlayerHolidays; the end time is a DateTime.ToBinary value.
		public string RegisteredHolidayId;
		public string HolidayLeaderboardGroupId;
		public long HolidayLeaderboardGroupEndTime;
		public int HolidayLeaderboardPosition;
		public string HolidayRewardsClaimedId;

		// Written by PlayerHolidayUpgrades: the upgrades bought for holiday races.
		public UpgradeItem[] HolidayUpgrades = new UpgradeItem[0];

		// Written by PlayerDeepLink: the deep links already followed.
		public string[] FollowedDeepLinks = new string[0];

		// Written by PlayerOnboarding: the ids of the onboarding flows completed.
		public string[] CompletedOnboardingFlows = new string[0];
	}
}
