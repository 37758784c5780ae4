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
	}
}
