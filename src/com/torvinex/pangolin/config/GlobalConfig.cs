namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// Game-wide settings.
	/// </summary>
	public class GlobalConfig
	{
		public BalanceConstants BalanceConstants;
		public VideoAdConstants VideoAdConstants;
		public TopLeaderboardConstants TopLeaderboardConstants;
		/// <summary>
		/// The profile version raised on save.
		/// </summary>
		public int SaveVersion;
		/// <summary>
		/// Saved profiles below this version are not loaded.
		/// </summary>
		public int MinimumSaveVersion;
		public VehicleTemplate StartingVehicle;
		public PlayerUpgrades PlayerUpgradeSet;
		/// <summary>
		/// Chest shown for rewards awarded by the server.
		/// </summary>
		public ChestTemplate ServerAwardedChestConfig;
		public BuffTemplate InvulnerableBuff;
		public BuffTemplate ContinueBuff;
		public BuffTemplate EndLevelInvulnerableBuff;
		public int MaxPremiumPerRace;
		public float PlayerLevelScoreMultiplier;
		public float DistanceScoreMod;
		public int MaxPlayersPerRoom;
		public BotTemplate[] DefaultBots;
		public string[] PreCacheSprites;
		public string[] PreCacheTextures;
		public string[] PreCacheDialogs;
	}
}
